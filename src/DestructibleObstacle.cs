using UnityEngine;

/// <summary>
/// The reward field is not read here; ObstacleReward children are initialized in DestroySelf.
/// </summary>
public class DestructibleObstacle : DestructibleBase { //Spawns the reward when broken

    public int reward;


}
