// Stand-in for the maker's libraries: the grid contracts that the schematics grid rows and cells
// implement.
using System.ComponentModel;

namespace Melradex.Services.Contracts.GridInterfaces.Schematics
{
    public interface ISchematicsGridItem
    {
    }

    public interface ISchematicsGridRow : ISchematicsGridItem
    {
        ISchematicsGridAttribute this[string uniqueName] { get; }
    }

    public interface ISchematicsGridAttribute
    {
        ISchematicsGridItem Item { get; }
    }
}

namespace Melradex.Services.Contracts.GridInterfaces.Melradex
{
    using Schematics;

    public interface IMelradexGridAttribute
    {
        object AttributeUniqueIdentifier { get; set; }

        bool IsIdentityAttribute { get; }

        object Value { get; }
    }

    public interface IDataRowGridRow : ISchematicsGridRow, ICustomTypeDescriptor
    {
    }
}
