/*
 * Defines a profile point as a settable X and Y pair.
 */
namespace ViewModel.Profiles.Series {
    public interface IProfilePoint {
        double X { get; set; }

        double Y { get; set; }
    }
}
