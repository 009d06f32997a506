/*
 * Defines a profile series: a point list with its surface and minimum Y.
 */
using System.Collections.Generic;

namespace ViewModel.Profiles.Series {
    public interface ISeries : IList<ProfilePoint> {
        Next.Net.Surface Surface { get; set; }

        double MinY { get; }
    }
}
