using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Static timer: runs a callback once after a delay of game time, or, with repeat, first after the
/// delay and then every interval seconds. A hidden DontDestroyOnLoad object drives it, so callbacks
/// outlive the object and the scene that scheduled them.
/// </summary>
public class ScheduleManager : MonoBehaviour {
    class Task {
        public UnityAction callback;
        public float time;
        public bool repeat;
        public float interval;
        public int frame;
    }

    private static ScheduleManager m_Instance;
    private List<Task> tasks = new List<Task>();

    private static ScheduleManager Instance {
        get {
            if (m_Instance == null) {
                GameObject go = new GameObject("ScheduleManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<ScheduleManager>();
            }
            return m_Instance;
        }
    }

    public static void Schedule(UnityAction callback, float delay = 0, bool repeat = false, float interval = 0) {
        Instance.tasks.Add(new Task { callback = callback, time = Time.time + delay, repeat = repeat, interval = interval, frame = Time.frameCount });
    }

    public static void UnSchedule(UnityAction callback) {
        Instance.tasks.RemoveAll(t => t.callback == callback);
    }

    public static void UnScheduleAll() {
        Instance.tasks.Clear();
    }

    void Update() {
        foreach (Task t in tasks.ToArray()) {
            //a callback runs on a following frame at the earliest
            if (t.time > Time.time || t.frame == Time.frameCount || !tasks.Contains(t)) continue;
            if (t.repeat) {
                t.time += t.interval;
            } else {
                tasks.Remove(t);
            }
            t.callback();
        }
    }
}
