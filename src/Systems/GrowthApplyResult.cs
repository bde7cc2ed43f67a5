/*
 * Outcome of GrowthBoostStore.TryApply; only Applied consumes the used item.
 */
namespace AllTheBones.Systems
{
    internal enum GrowthApplyResult
    {
        Applied,
        OtherSource,
        AtMaximum
    }
}
