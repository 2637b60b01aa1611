/*
 * Holds one service id and principal id, replaced by setCredentials, and builds a new key from
 * them on every provide call; keys made earlier keep the ids they were built with.
 */
using SYSADEX.SDK.Core.Auth.Interface;

namespace SYSADEX.SDK.Core.Auth {
    public class DefaultAuthKeyProvider : IMutableAuthKeyProvider {
        private string serviceId;
        private string principalId;

        public UserAuthKey provideUserAuthKey() {
            return new UserAuthKey(serviceId, principalId);
        }

        public ServiceAuthKey provideServiceAuthKey() {
            return new ServiceAuthKey(serviceId);
        }

        public PublicAuthKey providePublicAuthKey() {
            return new PublicAuthKey(serviceId);
        }

        public void setCredentials(string serviceId, string principalId) {
            this.serviceId = serviceId;
            this.principalId = principalId;
        }
    }
}
