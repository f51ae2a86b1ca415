// The buttons' "using TalbeDor;" names this namespace; nothing in it is used.
namespace TalbeDor
{
}
