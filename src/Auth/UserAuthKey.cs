/*
 * User key: apply adds Alnorex-Service with the service id and then Alnorex-Principal-Id with the
 * principal id to the request headers.
 */
using SYSADEX.SDK.Core.Auth.Interface;

namespace SYSADEX.SDK.Core.Auth
{
    public class UserAuthKey : IAuthKey
    {
        private string serviceId;
        private string principalId;

        public UserAuthKey(string serviceId, string principalId) {
            this.serviceId = serviceId;
            this.principalId = principalId;
        }

        public void apply(Headers headers) {
            headers.set("Alnorex-Service", serviceId);
            headers.set("Alnorex-Principal-Id", principalId);
        }

    }
}
