/*
 * Defines a profile method that computes from its assigned series.
 */
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles.Methods {
    public interface IMethodModel {
        ISeries Series { get; set; }

        void Compute();
    }
}
