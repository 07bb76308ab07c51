// Stand-in for Unity's UnityEngine.SceneManagement: LoadScene takes effect at the end of the frame,
// destroying every root object not marked DontDestroyOnLoad and renaming the active scene.
// Scene files are not written, so a newly loaded scene starts empty.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        static int s_next;
        readonly int m_handle;
        readonly string m_name;
        readonly int m_buildIndex;

        internal Scene(string name, int buildIndex) { m_handle = ++s_next; m_name = name; m_buildIndex = buildIndex; }
        public string name { get { return m_name; } }
        public int buildIndex { get { return m_buildIndex; } }
        public bool isLoaded { get { return m_handle != 0; } }
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.Objects()) if (go.transform.parent == null && go.scene == this) roots.Add(go);
            return roots.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.activeScene; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
