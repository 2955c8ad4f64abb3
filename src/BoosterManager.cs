/*
 * Links three booster packs to this manager with ids 1 to 3. When one is bought, the manager marks
 * the other two as skipped, records the chosen id in preferences and starts the booster dialogue,
 * which then launches the play scene.
 */
using UnityEngine;

public class BoosterManager : MonoBehaviour
{
    public BoosterPack pack1;
    public BoosterPack pack2;
    public BoosterPack pack3;

    public BoosterDialogue dialogue;

    private void Start()
    {
        pack1.Initialize(this, 1);
        pack2.Initialize(this, 2);
        pack3.Initialize(this, 3);
    }

    public void OnPackPressed(int packId)
    {
        TogglePackVisibilities(packId);
    }

    private void TogglePackVisibilities(int packId)
    {
        switch (packId)
        {
            case 1:
                pack2.OnOtherPackActivated();
                pack3.OnOtherPackActivated();
                GamePreferences.preferences.SetBoostersPurchased(1);
                break;
            case 2:
                pack1.OnOtherPackActivated();
                pack3.OnOtherPackActivated();
                GamePreferences.preferences.SetBoostersPurchased(2);
                break;
            case 3:
                pack1.OnOtherPackActivated();
                pack2.OnOtherPackActivated();
                GamePreferences.preferences.SetBoostersPurchased(3);
                break;
        }
        // This runs for any packId; an id outside 1 to 3 changes no pack and saves nothing but
        // still starts the dialogue.
        dialogue.OnStartPressed();
    }
}
