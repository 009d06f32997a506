/*
 * Exposes a list of context menu entries for an object.
 */
using System.Collections.Generic;

namespace ViewModel.Commons
{
    public interface IContextMenu
    {
        IList<ContextMenuStructure> MenuList { get; }
    }
}
