/*
 * Writes a request's authentication headers into a Headers wrapper.
 */
namespace SYSADEX.SDK.Core.Auth.Interface
{
    public interface IAuthKey {

        void apply(Headers headers);
    }
}
