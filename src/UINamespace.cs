// Namespace imported by PlayerController; nothing in it is used.
namespace UI
{
}
