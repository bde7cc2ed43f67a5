/*
 * Outcome of TreatmentStore.TryApply; only Applied consumes the used item.
 */
namespace AllTheBones.Systems
{
    internal enum TreatmentApplyResult
    {
        Applied,
        AlreadyTreated
    }
}
