/*
 * Empty view model that inherits all its bindable state and commands from BaseViewModel.
 */
using VeldaNo.ViewModels;

namespace VeldaNo.ViewModels.WalkThrough
{
    class PaperlessEobViewModel : BaseViewModel
    {
    }
}
