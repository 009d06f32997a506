using System;
using System.Windows.Input;

namespace ViewModel.Menus
{
    public class Geometry2DMenuViewModel
    {
        /// <summary> 메뉴 이름 </summary>
        public string Header { get; private set; }
        /// <summary> 그릴 도형 (ShapeFactory key) </summary>
        public string DrawType { get; private set; }
        /// <summary> 메뉴 클릭 시 호출할 command </summary>
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// The command can always execute and passes this item, not the command parameter, to the
        /// click callback.
        /// </summary>
        public Geometry2DMenuViewModel(string header, string drawType, Action<Geometry2DMenuViewModel> click)
        {
            Header = header;
            DrawType = drawType;
            ClickCommand = new Command.Command(o => click(this), o => true);
        }
    }
}
