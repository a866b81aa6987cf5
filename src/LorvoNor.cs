// The alert API classes import this namespace of the app; nothing in it is called.
namespace LorvoNor {
}
