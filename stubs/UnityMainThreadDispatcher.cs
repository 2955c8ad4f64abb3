// Stand-in for UnityMainThreadDispatcher (the helper script that runs work queued from
// other threads on Unity's main thread). Written from the callers in src/AdManager.cs.
// Queued routines are started as coroutines in the dispatcher's next Update.

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher instance;

    private readonly Queue<IEnumerator> queue = new Queue<IEnumerator>();

    // The one dispatcher; made (and kept across scene loads) on first use if there is none.
    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null)
        {
            GameObject holder = new GameObject("UnityMainThreadDispatcher");
            instance = holder.AddComponent<UnityMainThreadDispatcher>();
            DontDestroyOnLoad(holder);
        }
        return instance;
    }

    private void Awake()
    {
        // A dispatcher placed in the scene becomes the one, if none exists yet.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // Safe to call from any thread.
    public void Enqueue(IEnumerator action)
    {
        lock (queue)
        {
            queue.Enqueue(action);
        }
    }

    private void Update()
    {
        // Take what is queued now; anything queued by these routines waits for the next Update.
        List<IEnumerator> toStart;
        lock (queue)
        {
            toStart = new List<IEnumerator>(queue);
            queue.Clear();
        }

        foreach (IEnumerator routine in toStart)
            StartCoroutine(routine);
    }
}
