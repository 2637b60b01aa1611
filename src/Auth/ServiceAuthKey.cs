/*
 * Service key: apply adds only the Alnorex-Service header with the service id, so it writes what
 * PublicAuthKey writes.
 */
using SYSADEX.SDK.Core.Auth.Interface;

namespace SYSADEX.SDK.Core.Auth
{
    public class ServiceAuthKey : IAuthKey
    {
        private string serviceId;

        public ServiceAuthKey(string serviceId)
        {
            this.serviceId = serviceId;
        }

        public void apply(Headers headers)
        {
            headers.set("Alnorex-Service", serviceId);
        }
    }
}
