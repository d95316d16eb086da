/*
 * Telerik FilterDescriptor subclass that passes member, operator and value to the base and adds no
 * behaviour of its own.
 */
using Telerik.Windows.Data;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors
{
    class EmptyTableFilterDescriptor : FilterDescriptor
    {
        public EmptyTableFilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
            : base(member, filterOperator, filterValue)
        {
        }
    }
}
