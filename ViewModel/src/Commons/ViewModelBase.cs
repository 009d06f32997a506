using System.ComponentModel;

namespace ViewModel.Commons
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 속성 변경 알림
        /// </summary>
        /// <param name="propertyName">변경된 속성 이름</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // ?. reads the handler once, so an unsubscribe cannot null it between the check and
            // the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
