/*
 * Holds one profile method result as a bindable view model for a report.
 */
using ViewModel.Profiles.Methods;
using ViewModel.Commons;

namespace ViewModel.Report
{
    public class ReportModel : ViewModelBase
    {
        public MethodBase MethodResult { get; set; }
    }
}
