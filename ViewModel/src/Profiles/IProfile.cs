/*
 * Declares an empty marker interface for profile types.
 */
namespace ViewModel.Profiles
{
    public interface IProfile
    {
    }
}
