// Namespaces that scripts import but whose contents are not part of this code.

namespace UnityGame.Cryptography { }
namespace UnityGame.App.Model { }
namespace UnityGame.App.AssetBundles { }
namespace Parameter { }
