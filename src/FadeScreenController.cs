/*
 * Plays a reveal animation on start and, on request, a fade-out animation. When the fade
 * completes, it hands a stored game state back to a stored callback so the caller can switch
 * scenes.
 */
using UnityEngine;

public class FadeScreenController : MonoBehaviour
{
    private IScreenFadeCallback callback;
    private GameStateManager.GameState pendingGameState;

    private Animator animator;

    void Awake()
    {
    }

    void Start()
    {
        animator = GetComponent<Animator>();
        animator.Play("RevealScreen");
    }

    /// <summary>
    /// The animator is fetched in Start, so this must not be called before Start has run.
    /// </summary>
    public void FadeBeforeLoadingScene(IScreenFadeCallback callback, GameStateManager.GameState pendingGameState)
    {
        this.callback = callback;
        this.pendingGameState = pendingGameState;
        animator.Play("FadeScreen");
    }

    void FadeCompleted()
    {
        // Does nothing until FadeBeforeLoadingScene has stored a callback.
        if (callback != null)
        {
            print("fade completed");
            callback.ScreenFadeCompleted(pendingGameState);
        }
    }

    public interface IScreenFadeCallback
    {
        void ScreenFadeCompleted(GameStateManager.GameState pendingGameState);
    }
}
