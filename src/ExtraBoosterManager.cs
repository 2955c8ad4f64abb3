/*
 * Links three extra booster packs with ids 1 to 3. When one is pressed, the other two are marked
 * skipped, the id is stored through the same SetBoostersPurchased call that the booster manager
 * uses, and the extra boost dialogue is told of the purchase.
 */
using UnityEngine;

public class ExtraBoosterManager : MonoBehaviour
{
    public ExtraBoosterPack pack1;
    public ExtraBoosterPack pack2;
    public ExtraBoosterPack pack3;

    public ExtraBoostDialogue dialogue;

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
        // Called for every packId, including ids outside 1 to 3, which change no pack and save
        // nothing.
        dialogue.OnBoosterPurchased();
    }
}
