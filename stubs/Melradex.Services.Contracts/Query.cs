// Stand-in for the maker's libraries: the filter and sort values that queries carry.
namespace Melradex.Services.Contracts.Contracts
{
    public enum MelradexFilterOperator
    {
        Invalid,
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        Contains,
        DoesNotContain,
        EndsWith,
        IsNull,
        IsNotNull
    }

    public enum MelradexFilterCompositionLogicalOperator
    {
        Invalid,
        And,
        Or
    }
}

namespace Melradex.Services.Contracts.Query
{
    public enum SortOptions
    {
        Unsorted,
        SortedAscending,
        SortedDescending
    }
}
