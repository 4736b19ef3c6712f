/*
 * Wraps a mutable match count so that holders of one instance share it.
 */
namespace PriraTor.Discovery
{
    public class ProfileMatchCount
    {
        public int Value { get; set; }
    }
}
