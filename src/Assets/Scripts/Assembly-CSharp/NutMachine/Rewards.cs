// The gadgets name the namespace Rewards (using Rewards;); nothing in it is called.
namespace Rewards
{
}
