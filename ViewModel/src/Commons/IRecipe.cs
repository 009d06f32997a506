/*
 * Exposes commands for saving and loading a recipe.
 */
using System.Windows.Input;

namespace ViewModel.Commons
{
    public interface IRecipe
    {
        ICommand SaveRecipeCommand { get; }
        ICommand LoadRecipeCommand { get; }
    }
}
