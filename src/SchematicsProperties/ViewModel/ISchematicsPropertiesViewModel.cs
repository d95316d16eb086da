/*
 * Contract for a properties view model holding scoping attributes grouped by category. Each
 * attribute has its own collection of schematics grid items, and the model can generate, commit
 * and dispose them.
 */
using Melradex.Services.Contracts.GridInterfaces.Schematics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Melradex.Shared.SchematicsControls.SchematicsProperties.ViewModel
{
    public interface ISchematicsPropertiesViewModel
    {
        ObservableCollection<IScopingAttribute> ScopingAttributes { get; set; }

        void GenerateProperties();

        void CommitChanges();

        /// <summary>
        /// A plain method rather than IDisposable, so a using statement will not accept this
        /// interface.
        /// </summary>
        void Dispose();
    }

    public interface IScopingAttribute
    {
        string Category { get; set; }

        IEnumerable<ISchematicsGridItem> ScopingAttributesCollection { get; set; }
    }
}
