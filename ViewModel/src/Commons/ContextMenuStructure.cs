using System.Windows.Input;

namespace ViewModel.Commons
{
    /// <summary>
    /// Header and Command together make one menu entry.
    /// </summary>
    public class ContextMenuStructure
    {
        /// <summary>
        /// ContextMenu Header
        /// </summary>
        public string Header { get; set; }
        /// <summary>
        /// Header 클릭 시 호출할 command
        /// </summary>
        public ICommand Command { get; set; }
    }

    #region GUID Class
    /// <summary>
    /// ID is fixed at construction; the parameterless constructor makes a new Guid each time, so
    /// pass an id to reuse a known one.
    /// </summary>
    public abstract class GUIDContainItem
    {
        /// <summary> 구별할 ID </summary>
        public System.Guid ID { get; private set; }
        /// <summary>
        /// GUID Class 객체 생성자
        /// </summary>
        public GUIDContainItem() : this(System.Guid.NewGuid()) { }
        /// <summary>
        /// GUID Class 객체 생성자
        /// </summary>
        /// <param name="id">식별자로 사용할 ID</param>
        public GUIDContainItem(System.Guid id)
        {
            ID = id;
        }
    }
    #endregion
}
