// AdManager names this namespace; no type of the game fills it.
namespace VelriNex.Models
{
}
