namespace LorvoNia.ViewModels
{
    /// <summary>
    /// Adds nothing: IsBusy, Title and change notification all come from BaseViewModel.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
    }
}
