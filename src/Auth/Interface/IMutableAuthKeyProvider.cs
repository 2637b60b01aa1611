/*
 * Auth key provider whose service and principal ids can be reset.
 */
namespace SYSADEX.SDK.Core.Auth.Interface {
    public interface IMutableAuthKeyProvider : IAuthKeyProvider {
        void setCredentials(string serviceId, string principalId);
    }
}
