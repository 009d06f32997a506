/*
 * Exposes a settable profile series on an object.
 */
namespace ViewModel.Profiles
{
    public interface ISeriesAble
    {
        Series.ISeries Series { get; set; }
    }
}
