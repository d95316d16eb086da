/*
 * Three filter-application states, read through ISchematicsGridViewModel.GridFilterStatus.
 */
namespace Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors
{
    public enum ApplyFiltersStatus
    {
        Idle,
        Save,
        Load
    }
}
