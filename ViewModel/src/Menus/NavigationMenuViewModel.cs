using System;

namespace ViewModel.Menus
{
    public class NavigationMenuViewModel
    {
        /// <summary> 메뉴 이름 </summary>
        public string Header { get; set; }
        /// <summary> 메뉴가 여는 화면(UserControl)의 타입 </summary>
        public Type ContentType { get; set; }
    }

    /// <summary>
    /// Declares no members of its own; only its type sets it apart from the base.
    /// </summary>
    public class ImageNavigationMenuViewModel : NavigationMenuViewModel
    {
    }
}
