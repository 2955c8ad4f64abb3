/*
 * Builds the garage scene in code. It creates a camera that stops at three display spots, a
 * kinematic display vehicle on each spot and fences on every spot but the first. A canvas holds
 * the header, stat board, upgrade slots, choose and unlock controls, arrows, dialogues, an
 * interstitial panel and a fade screen. Components are created first and then cross-linked through
 * their fields, so statement order follows which object must exist before another can hold it. A
 * button that calls a component built further down (shop, boosterDialogue, vehicleLock, arrows)
 * gets a lambda that reads the captured variable when tapped. The part arrays share one index, 0
 * to 4, matching the managers' engine, gearbox, handling, tire and fuel fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// PartIds name the objects, PartTitles are the captions and PartLevels set how many progress
    /// indicators each upgrade slot builds. All three must keep the same length and order.
    /// </summary>
    static readonly string[] PartIds = { "Engine", "Gearbox", "Handling", "Tires", "Fuel" };
    static readonly string[] PartTitles = { "ENGINE", "GEARBOX", "HANDLING", "TIRES", "FUEL" };
    static readonly int[] PartLevels = { 8, 6, 4, 3, 10 };

    static void Garage()
    {
        var coinIcon = new Sprite { name = "coin" };
        var gemIcon = new Sprite { name = "gem" };
        var indicatorOn = new Sprite { name = "indicator on" };
        var indicatorOff = new Sprite { name = "indicator off" };
        // Spots lie 15 units apart along x. The camera stops, display vehicles and fences all
        // derive from this array, so its length sets the number of vehicles.
        Vector3[] spots = { new Vector3(0, 0), new Vector3(15, 0), new Vector3(30, 0) };

        var cam = Obj("Camera", null, "MainCamera");
        Add<Camera>(cam, c => c.orthographic = true);
        var vehicleCamera = Add<GarageVehicleCamera>(cam, c =>
        {
            c.transitionDuration = 0.75f;
            // Each camera stop is its spot raised by 1 and moved to -10 on z, e.g. spot (15, 0, 0)
            // gives (15, 1, -10).
            c.vehiclePositions = spots.Select(p => p + new Vector3(0, 1, -10)).ToArray();
        });

        var showroom = Obj("Showroom").transform;
        var displays = new VehicleUpgrades[spots.Length];
        for (int i = 0; i < spots.Length; i++)
        {
            var body = VehicleBody(i, showroom);
            body.transform.localPosition = spots[i];
            // A display vehicle: its upgrades fill the controllers, but it neither drives nor burns fuel.
            body.GetComponent<VehicleMotionController>().enabled = false;
            body.GetComponent<VehicleFuelController>().enabled = false;
            // Kinematic bodies are not moved by gravity or collisions, so each display vehicle
            // stays where it was placed.
            foreach (var rb in body.transform.GetComponentsInChildren<Rigidbody2D>()) rb.bodyType = RigidbodyType2D.Kinematic;
            displays[i] = body.GetComponent<VehicleUpgrades>();
        }
        // For three spots, Range(1, spots.Length - 1) yields 1 and 2. Fence1 and Fence2 stand on
        // the second and third spots, the first vehicle gets no fence, and lockedFences is one
        // shorter than vehicleUpgrades.
        var fences = Enumerable.Range(1, spots.Length - 1).Select(i =>
        {
            var f = Obj("Fence" + i, showroom);
            f.transform.localPosition = spots[i];
            Add<SpriteRenderer>(f, r => r.sprite = Blank);
            return f;
        }).ToArray();
        var loader = Add<GarageVehicleLoader>(Obj("VehicleLoader"), l =>
        {
            l.vehicleCamera = vehicleCamera;
            l.vehicleUpgrades = displays;
            l.lockedFences = fences;
            l.vehiclePrefabs = VehiclePrefabs();
        });

        var canvas = Ui("Canvas", null).transform;
        ShopDialogue shop = null;
        BoosterDialogue boosterDialogue = null;
        GarageVehicleLocked vehicleLock = null;
        GarageArrows arrows = null;

        // Header: back, coins and gems (the gems' plus opens the shop).
        var header = Add<GarageHeader>(Ui("Header", canvas));
        Btn(header.transform, "Back", header.OnBackButtonPressed);
        // Coins and gems are built alike: an icon, a looping counter sound, and a controller with
        // an Amount label and countDuration 0.5.
        GarageCurrencyController Currency(string name, GarageCurrencyController.CurrencyType type, Sprite icon)
        {
            var g = Ui(name, header.transform);
            Img(g.transform, "Icon").sprite = icon;
            Add<AudioSource>(g, s => { s.clip = Clip("counter", 0.5f); s.loop = true; });
            return Add<GarageCurrencyController>(g, c => { c.currencyType = type; c.amountText = Label(g.transform, "Amount"); c.countDuration = 0.5f; });
        }
        var coins = Currency("Coins", GarageCurrencyController.CurrencyType.COINS, coinIcon);
        var gems = Currency("Gems", GarageCurrencyController.CurrencyType.GEMS, gemIcon);
        // Each counter holds the other, which can only be set once both exist.
        coins.otherCurrency = gems;
        gems.otherCurrency = coins;
        // shop is still null here, so the button gets a lambda that reads the variable when
        // tapped; a method group would be bound now, to the null value.
        Btn(gems.transform, "Add", () => shop.OnShowPressed());

        // Board: the vehicle's name and its five stat bars.
        var board = Ui("Board", canvas).transform;
        var vehicleName = Label(board, "VehicleName");
        RectTransform Bar(string name, Transform parent)
        {
            var r = (RectTransform)Img(parent, name).transform;
            r.sizeDelta = new Vector2(200, 20);
            return r;
        }
        // Each stat row stacks Background, Potential and Progress bars, all 200 by 20. It adds a
        // Max group with its own MaxProgress bar, kept at alpha 0 until something raises it.
        GarageBoardDetail Detail(int k)
        {
            var g = Ui(PartIds[k], board);
            Label(g.transform, "Label", PartTitles[k]);
            var state = Ui("Bar", g.transform);
            var background = Bar("Background", state.transform);
            var potential = Bar("Potential", state.transform);
            var progress = Bar("Progress", state.transform);
            var max = Ui("Max", state.transform);
            Add<CanvasGroup>(max, c => c.alpha = 0);
            var maxState = Add<GarageBoardDetailMaxState>(max, m => m.maxProgress = Bar("MaxProgress", max.transform));
            var normal = Add<GarageBoardDetailState>(state, s =>
            {
                s.maxState = maxState;
                s.backgroundIndicator = background;
                s.potentialIndecator = potential;
                s.progressIndicator = progress;
            });
            return Add<GarageBoardDetail>(g, d => d.normalState = normal);
        }
        var details = Enumerable.Range(0, 5).Select(Detail).ToArray();
        var detailManager = Add<GarageBoardDetailManager>(board.gameObject, m =>
        {
            m.vehicleLoader = loader;
            m.vehicleName = vehicleName;
            (m.engineDetail, m.gearboxDetail, m.handlingDetail, m.tireDetail, m.fuelDetail) = (details[0], details[1], details[2], details[3], details[4]);
        });

        // Upgrade slots: the tap target is the normal state, so a maxed slot takes no taps.
        var upgradePanel = Ui("Upgrades", canvas);
        var upgradeAnimator = Anim(upgradePanel);
        var upgradeGroup = Add<CanvasGroup>(upgradePanel);
        // Each clip's sample sets alpha and interactable together, so the hidden panel is
        // invisible and not interactable at once. The triggers ShouldShow and ShouldHide select
        // these clips.
        upgradeAnimator.SetClip("Show", 0.3f).sample = g => (upgradeGroup.alpha, upgradeGroup.interactable) = (1, true);
        upgradeAnimator.SetClip("Hide", 0.3f).sample = g => (upgradeGroup.alpha, upgradeGroup.interactable) = (0, false);
        (upgradeAnimator.transitions["ShouldShow"], upgradeAnimator.transitions["ShouldHide"]) = ("Show", "Hide");
        // Builds a Progress row with PartLevels[k] indicator images plus a Price label, e.g. Fuel
        // (k = 4) gets Indicator1 to Indicator10. Slot calls it once for the normal state and once
        // for the pressed state.
        GarageUpgradeDescription Description(GameObject g, int k)
        {
            var indicators = Ui("Progress", g.transform);
            var progress = Add<GarageUpgradeProgress>(indicators, p =>
            {
                p.enabledIndicator = indicatorOn;
                p.disabledIndicator = indicatorOff;
                p.indicators = Enumerable.Range(1, PartLevels[k]).Select(n => Img(indicators.transform, "Indicator" + n)).ToArray();
            });
            return Add<GarageUpgradeDescription>(g, d => { d.progress = progress; d.priceText = Label(g.transform, "Price"); });
        }
        GarageUpgrade Slot(int k)
        {
            var g = Ui(PartIds[k], upgradePanel.transform);
            // The GarageUpgrade is added before the Normal button so its methods can be bound as
            // that button's click, down and up handlers.
            var slot = g.AddComponent<GarageUpgrade>();
            Img(g.transform, "Icon");
            Label(g.transform, "Title", PartTitles[k]);
            var normal = Btn(g.transform, "Normal", slot.OnPointerClick, slot.OnPointerDown, slot.OnPointerUp).gameObject;
            Description(normal, k);
            // Pressed and Max start inactive, so only Normal shows at first.
            var pressed = Ui("Pressed", g.transform);
            Description(pressed, k);
            pressed.SetActive(false);
            var max = Ui("Max", g.transform);
            Add<CanvasGroup>(max);
            Label(max.transform, "Label", "MAX");
            max.SetActive(false);
            (slot.upgradeNormal, slot.upgradePressed, slot.upgradeMax) = (normal, pressed, max);
            return slot;
        }
        var slots = Enumerable.Range(0, 5).Select(Slot).ToArray();
        var upgradeManager = Add<GarageUpgradeManager>(upgradePanel, m =>
        {
            m.vehicleLoader = loader;
            m.detailManager = detailManager;
            (m.engineUpgrade, m.gearboxUpgrade, m.handlingUpgrade, m.tireUpgrade, m.fuelUpgrade) = (slots[0], slots[1], slots[2], slots[3], slots[4]);
        });

        // Choose (opens the booster packs before the race) and the lock sign that replaces it.
        var choose = Btn(canvas, "Choose", () => boosterDialogue.OnShowPressed());
        Label(choose.transform, "Label", "CHOOSE");
        var chooseAnimator = Anim(choose.gameObject, ("Show", 0.3f), ("Hide", 0.3f));
        var lockObject = Ui("VehicleLock", canvas);
        Anim(lockObject, ("Show", 0.3f), ("Hide", 0.3f));
        var sign = Img(lockObject.transform, "Sign").transform;
        var costIcon = Img(sign, "Icon");
        var cost = Label(sign, "Price");
        var unlock = Btn(lockObject.transform, "Unlock", () => vehicleLock.OnUnlockButtonPressed());
        Label(unlock.transform, "Label", "UNLOCK");
        // The unlock button has an extra ShowImmediate state with zero duration beside Show and
        // Hide.
        var unlockAnimator = Anim(unlock.gameObject, ("Show", 0.3f), ("Hide", 0.3f), ("ShowImmediate", 0f));

        var arrowsObject = Ui("Arrows", canvas);
        var left = Btn(arrowsObject.transform, "Left", () => arrows.LeftArrowPressed()).gameObject;
        var right = Btn(arrowsObject.transform, "Right", () => arrows.RightArrowPressed()).gameObject;

        // Dialogues (in drawing order), hidden until shown; child 0 is the background that catches taps.
        GameObject Dialogue(string name, string title = null)
        {
            var g = Ui(name, canvas);
            DialogueAnim(g);
            Img(g.transform, "Background");
            // A dialogue made without a title gets no Title label here; MissingCoins adds its own
            // in its setup below.
            if (title != null) Label(g.transform, "Title", title);
            g.SetActive(false);
            return g;
        }
        var unlockObject = Dialogue("UnlockDialogue");
        var upgradeObject = Dialogue("UpgradeDialogue");
        var boosterObject = Dialogue("BoosterDialogue", "BUY BOOSTERS");
        var missingObject = Dialogue("MissingCoins");
        var shopObject = Dialogue("Shop", "SHOP");

        // MissingCoins is built before the unlock and upgrade dialogues because both hold it. Its
        // shopDialogue link is filled in only once the shop exists.
        var missing = Add<MissingCoinsDialogue>(missingObject, m =>
        {
            m.gemController = gems;
            m.title = Label(missingObject.transform, "Title");
            m.description = Label(missingObject.transform, "Description");
            Img(missingObject.transform, "GemIcon").sprite = gemIcon;
            m.gemsText = Label(missingObject.transform, "Gems");
        });
        Btn(missingObject.transform, "Buy", missing.OnPurchasePressed);
        Btn(missingObject.transform, "Close", () => missing.OnHidePressed());

        var unlockBoard = Ui("Board", unlockObject.transform).transform;
        var unlockDescription = Add<UnlockVehicleDialogueDescription>(unlockBoard.gameObject, d =>
        {
            (d.coinIcon, d.gemIcon) = (coinIcon, gemIcon);
            d.titleText = Label(unlockBoard, "Title");
            d.descriptionText = Label(unlockBoard, "Description");
            d.icon = Img(unlockBoard, "Icon");
            d.priceText = Label(unlockBoard, "Price");
        });
        var unlockDialogue = Add<GarageVehicleUnlockDialogue>(unlockObject, d =>
        {
            (d.coinController, d.gemController, d.missingCoinsDialogue, d.description) = (coins, gems, missing, unlockDescription);
        });
        Btn(unlockObject.transform, "Buy", unlockDialogue.OnPurchasePressed);
        Btn(unlockObject.transform, "Close", () => unlockDialogue.OnHidePressed());

        var upgradeBoard = Ui("Board", upgradeObject.transform).transform;
        var upgradeDescription = Add<UpgradeDialogueBoard>(upgradeBoard.gameObject, b =>
        {
            b.titleText = Label(upgradeBoard, "Title");
            b.descriptionText = Label(upgradeBoard, "Description");
            Img(upgradeBoard, "Icon").sprite = coinIcon;
            b.priceText = Label(upgradeBoard, "Price");
        });
        var upgradeDialogue = Add<UpgradeDialogue>(upgradeObject, d =>
        {
            (d.coinController, d.descriptionBoard, d.missingCoinsDialogue) = (coins, upgradeDescription, missing);
        });
        Btn(upgradeObject.transform, "Buy", upgradeDialogue.OnPurchasePressed);
        Btn(upgradeObject.transform, "Close", () => upgradeDialogue.OnHidePressed());
        // The slots were built before this dialogue existed, so each receives it now.
        foreach (var slot in slots) slot.upgradeDialogue = upgradeDialogue;

        // Gem shop: four packs, prices from the store.
        var shopPacks = Ui("Packs", shopObject.transform).transform;
        // The gem counts are fixed caption text for packs 1 to 4, read as packGems[n - 1].
        string[] packGems = { "450", "1 500", "4 500", "15 000" };
        ShopGemPack GemPack(int n)
        {
            // The button starts without a click handler because the ShopGemPack lives on the
            // button's own object and exists only afterwards. Its three listeners are added once
            // it does.
            var b = Btn(shopPacks, "Pack" + n, null);
            var pack = Add<ShopGemPack>(b.gameObject);
            b.onClick.AddListener(pack.OnTriggerClick);
            b.onPointerDown.AddListener(pack.OnTriggerDown);
            b.onPointerUp.AddListener(pack.OnTriggerUp);
            Label(b.transform, "Gems", packGems[n - 1] + " GEMS");
            pack.normalState = Ui("Normal", b.transform);
            pack.normalPriceText = Label(pack.normalState.transform, "Price");
            pack.pressedState = Ui("Pressed", b.transform);
            pack.pressedPriceText = Label(pack.pressedState.transform, "Price");
            pack.pressedState.SetActive(false);
            return pack;
        }
        var gemPacks = Enumerable.Range(1, 4).Select(GemPack).ToArray();
        var packManager = Add<ShopGemPackManager>(shopPacks.gameObject, m =>
        {
            m.gemController = gems;
            (m.pack1, m.pack2, m.pack3, m.pack4) = (gemPacks[0], gemPacks[1], gemPacks[2], gemPacks[3]);
        });
        shop = Add<ShopDialogue>(shopObject, s => s.packManager = packManager);
        Btn(shopObject.transform, "Close", shop.OnHidePressed);
        // The missing-coins dialogue can now reach the shop, which did not exist when it was
        // built.
        missing.shopDialogue = shop;

        // Booster packs before the race; buying one, or Start (skip), launches the race.
        var boosterPacks = Ui("Packs", boosterObject.transform).transform;
        // Pack n costs boosterCosts[n - 1], so X1 costs 10 and X3 costs 25.
        int[] boosterCosts = { 10, 18, 25 };
        BoosterPack Booster(int n)
        {
            var g = Ui("Pack" + n, boosterPacks);
            var pack = Add<BoosterPack>(g, p => { p.gemController = gems; p.missingGemsDialogue = missing; p.cost = boosterCosts[n - 1]; });
            Label(g.transform, "Label", "X" + n);
            // Without text, a state gets a BoosterPackCost with a Cost label; this is used for
            // Normal and Pressed. Activated and Skipped get a fixed caption instead.
            GameObject State(GameObject s, string text = null)
            {
                if (text != null) Label(s.transform, "Label", text);
                else Add<BoosterPackCost>(s, c => c.costText = Label(s.transform, "Cost"));
                return s;
            }
            pack.normalState = State(Btn(g.transform, "Normal", pack.OnPackPointerClick, pack.OnPackPointerDown, pack.OnPackPointerUp).gameObject);
            pack.pressedState = State(Ui("Pressed", g.transform));
            pack.activatedState = State(Ui("Activated", g.transform), "ACTIVATED");
            pack.skippedState = State(Ui("Skipped", g.transform), "SKIPPED");
            // Every state but Normal starts inactive.
            foreach (var s in new[] { pack.pressedState, pack.activatedState, pack.skippedState }) s.SetActive(false);
            return pack;
        }
        var boosters = Enumerable.Range(1, 3).Select(Booster).ToArray();
        boosterDialogue = Add<BoosterDialogue>(boosterObject, d => d.vehicleLoader = loader);
        Add<BoosterManager>(boosterPacks.gameObject, m => (m.pack1, m.pack2, m.pack3, m.dialogue) = (boosters[0], boosters[1], boosters[2], boosterDialogue));
        Label(Btn(boosterObject.transform, "Start", boosterDialogue.OnStartPressed).transform, "Label", "START");
        Btn(boosterObject.transform, "Close", () => boosterDialogue.OnHidePressed());

        // vehicleLock and arrows are assigned last because they hold the animators, dialogues and
        // managers built above. The Unlock and arrow buttons already read these variables through
        // lambdas.
        vehicleLock = Add<GarageVehicleLocked>(lockObject, l =>
        {
            l.vehicleLoader = loader;
            (l.chooseButtonAnimator, l.unlockButtonAnimator) = (chooseAnimator, unlockAnimator);
            (l.unlockDialogue, l.upgradeManager) = (unlockDialogue, upgradeManager);
            (l.vehicleCost, l.vehicleCostIcon, l.iconCoin, l.iconGem) = (cost, costIcon, coinIcon, gemIcon);
            l.sign = (RectTransform)sign;
        });
        arrows = Add<GarageArrows>(arrowsObject, a =>
        {
            (a.leftArrow, a.rightArrow) = (left, right);
            (a.vehicleCamera, a.upgradeManager, a.detailManager, a.vehicleLock) = (vehicleCamera, upgradeManager, detailManager, vehicleLock);
        });

        // The interstitial panel, shown after failed runs.
        var ad = Ui("Interstitial", canvas);
        DialogueAnim(ad);
        // The InterstitialAdController is added inline, and its OnHidePressed is bound directly as
        // the Close handler.
        Btn(ad.transform, "Close", Add<InterstitialAdController>(ad).OnHidePressed);

        // The fade screen is created after every other child of the canvas.
        FadeScreen(canvas);
    }

}
