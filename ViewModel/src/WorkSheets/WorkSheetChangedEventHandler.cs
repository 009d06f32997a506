/*
 * Defines the handler for events that report a changed worksheet.
 */
namespace ViewModel.WorkSheets
{
    public delegate void WorkSheetChangedEventHandler(object sender, WorkSheet workSheet);
}
