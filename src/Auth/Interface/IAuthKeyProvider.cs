/*
 * Supplies user, service and public authentication keys for outgoing requests.
 */
namespace SYSADEX.SDK.Core.Auth.Interface
{
    public interface IAuthKeyProvider {

        UserAuthKey provideUserAuthKey();
       
        ServiceAuthKey provideServiceAuthKey();

        PublicAuthKey providePublicAuthKey();
    }
}
