using UnityEngine;

/// <summary>
/// Keeps the module (screen) that the game entered last; each screen enters its own as it opens.
/// </summary>
public class ModuleManager {
    private static ModuleManager m_Instance;

    public string currentModule { get; private set; }

    public static ModuleManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new ModuleManager();
            }
            return m_Instance;
        }
    }

    public void EnterModule(string moduleId, bool isRestart = false) {
        currentModule = moduleId;
        Debug.Log("EnterModule: " + moduleId);
    }
}
