/*
 * Relays Unity's 2D collision and trigger callbacks to four serialized UnityEvents, which can be
 * wired in the Inspector or in code through read-only properties. Before each event fires,
 * colliderTarget is set to the other collider. Listeners get no arguments, so they read it from
 * there.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderEvent : MonoBehaviour
{
    public Collider2D colliderTarget;
    [SerializeField]
    protected UnityEvent _onTriggerEnter = new UnityEvent();
    [SerializeField]
    protected UnityEvent _onTriggerExit = new UnityEvent();
    [SerializeField]
    protected UnityEvent _onColliderEnter = new UnityEvent();
    [SerializeField]
    protected UnityEvent _onColliderExit = new UnityEvent();

    /// <summary>
    /// Returns the serialized instance itself, so AddListener on it adds to the same event that the
    /// Inspector configures.
    /// </summary>
    public UnityEvent onTriggerEnter
    {
        get { return _onTriggerEnter; }
    }

    public UnityEvent onTriggerExit
    {
        get { return _onTriggerExit; }
    }

    public UnityEvent onColliderEnter
    {
        get { return _onColliderEnter; }
    }

    public UnityEvent onColliderExit
    {
        get { return _onColliderExit; }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        Debug.Log("coll: " + coll);
        // In Collision2D, collider is the incoming collider, meaning the other object and not this
        // one.
        colliderTarget = coll.collider;
        _onColliderEnter.Invoke();
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        Debug.Log("coll: " + coll);
        colliderTarget = coll.collider;
        _onColliderExit.Invoke();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Enter: " + other.name);
        // Trigger callbacks fire only when one collider is marked isTrigger. The other collider is
        // stored before listeners run.
        colliderTarget = other;
        _onTriggerEnter.Invoke();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Debug.Log("Exit: " + other.name);
        // colliderTarget keeps pointing at the last collider seen, even after exit.
        colliderTarget = other;
        _onTriggerExit.Invoke();
    }
}
