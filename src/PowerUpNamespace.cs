// Namespace imported by PlayerAbilities; nothing in it is used.
namespace PowerUp
{
}
