/*
 * Shows a short toast through the CrossToastPopUp plugin, picking the plugin call by message type,
 * and reports whether one was shown. It returns false when the platform is unsupported, when the
 * type matches none of the four cases, or when the plugin throws.
 */
using Plugin.Toast;
using Plugin.Toast.Abstractions;
using System;

namespace EvriDor.ArtistGrid.Services
{
    public class ToastService : IToastService
    {
        public bool ShowToastMessage(ToastMessageType messageType, string message)
        {
            bool success = false;
            try
            {
                if (CrossToastPopUp.IsSupported)
                {
                    // Each case returns true immediately after its plugin call, so only an
                    // unmatched type reaches the final return with false.
                    switch (messageType)
                    {
                        case ToastMessageType.INFO:
                            {
                                CrossToastPopUp.Current.ShowToastMessage(message,
                                    ToastLength.Short);
                                success = true;
                                return success;
                            }
                        case ToastMessageType.WARNING:
                            {
                                CrossToastPopUp.Current.ShowToastWarning(message,
                                    ToastLength.Short);
                                success = true;
                                return success;
                            }
                        case ToastMessageType.ERROR:
                            {
                                CrossToastPopUp.Current.ShowToastError(message,
                                    ToastLength.Short);
                                success = true;
                                return success;
                            }
                        case ToastMessageType.SUCCESS:
                            {
                                CrossToastPopUp.Current.ShowToastSuccess(message,
                                    ToastLength.Short);
                                success = true;
                                return success;
                            }
                    }
                }
            }
            catch(Exception)
            {
            }
            return success;
        }
    }
}
