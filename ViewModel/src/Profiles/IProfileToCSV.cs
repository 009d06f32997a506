/*
 * Exposes a command that saves a profile to CSV.
 */
using System.Windows.Input;

namespace ViewModel.Profiles
{
    public interface IProfileToCSV
    {
        ICommand SaveProfileToCSVCommand { get; }
    }
}
