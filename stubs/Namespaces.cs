// Stand-ins for TextMeshPro (namespace TMPro) and the Unity engine's scene manager
// (UnityEngine.SceneManagement): scripts import them and use nothing in them.
namespace TMPro { }
namespace UnityEngine.SceneManagement { }
