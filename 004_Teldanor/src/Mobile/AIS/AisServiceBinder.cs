/*
 * Binder returned on binding to the AIS service; it holds the AisService it was built with, and
 * GetAisService returns it.
 */
using Android.Content;
using Android.OS;

namespace Teldanor.Mobile.AIS
{
    #region AisServiceBinder
    public class AisServiceBinder : Binder
    {
        private AisService service;

        public AisServiceBinder(AisService service)
        {
            this.service = service;
        }

        public AisService GetAisService()
        {
            return service;
        }
    }


    #endregion
}
