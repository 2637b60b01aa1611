/*
 * Public key: apply adds one Alnorex-Service header holding the service id, the same header
 * ServiceAuthKey writes.
 */
using SYSADEX.SDK.Core.Auth.Interface;

namespace SYSADEX.SDK.Core.Auth
{
    public class PublicAuthKey : IAuthKey
    {
        private string serviceId;

        public PublicAuthKey(string serviceId)
        {
            this.serviceId = serviceId;
        }

        public void apply(Headers headers)
        {
            headers.set("Alnorex-Service", serviceId);
        }

    }
}
