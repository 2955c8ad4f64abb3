using UnityEngine;

/// <summary>
/// Child of a DestructibleObstacle; when the obstacle breaks, counts the box and pays its coins
/// into the run's money counter.
/// </summary>
public class ObstacleReward : MonoBehaviour
{
    /// <summary>
    /// Set by BoxTask and MoneyCounter in their Awake.
    /// </summary>
    public static BoxTask boxTask;
    public static MoneyCounter moneyCounter;

    private DestructibleObstacle obstacle;

    // The obstacle is found while this is still its child: DestroySelf detaches the reward before
    // calling Initialize. Its reward is read only then, so a value set after load still counts.
    private void Awake()
    {
        obstacle = GetComponentInParent<DestructibleObstacle>();
    }

    /// <summary>
    /// Called once the obstacle breaks.
    /// </summary>
    public void Initialize()
    {
        boxTask.BoxDestroyed();

        // The obstacle is only destroyed at the end of the frame, so its reward can still be read.
        moneyCounter.AddCoins(obstacle.reward);
    }
}
