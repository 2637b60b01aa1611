/*
 * Memberless model; Newtonsoft drops any JSON properties when deserializing into it.
 */
namespace SYSADEX.SDK.Core.Model {
    public class NullResult {
    }
}
