/*
 * Declares showing a toast message tagged with one of four types, returning a bool.
 */
namespace EvriDor.ArtistGrid.Services
{
    public enum ToastMessageType
    {
        INFO,
        WARNING,
        ERROR,
        SUCCESS
    }

    public interface IToastService
    {
        bool ShowToastMessage(ToastMessageType messageType, string message);
    }
}
