/*
 * Builds the map scene. It creates a StationManager holding three stations of five missions each,
 * and a board showing a station's mission indicators, description and buttons. It adds the station
 * points, an info box, coin and gem counters, a Back button, reward, rate and interstitial
 * dialogues, and a fade screen. StationManager is created first with its data, and its links to
 * the map stations and info box are set once those exist. StationData and MissionData turn
 * argument lists into entry objects; StationPoint, MapBoardButton and MapCurrency build the
 * repeated pieces.
 */
using UnityEngine;
using UnityEngine.UI;
using MissionType = StationManager.MissionEntry.MissionType;

public static partial class Scenes
{
    static void Map()
    {
        // MissionData takes type, payout, obstacle count and time limit. For example,
        // (DESTROY_AND_FINISH_IN_SECONDS, 400, 3, 60) gives payout 400, obstaclesCount 3 and
        // timeLimit 60, and counts a mission does not use stay 0.
        var stationManager = Add<StationManager>(Obj("StationManager"), s => s.stations = new[]
        {
            StationData(MissionData(MissionType.CROSS_THE_FINISH_LINE, 200), MissionData(MissionType.DESTROY_OBSTACLES, 300, 3), MissionData(MissionType.FINISH_IN_SECONDS, 350, 0, 45),
                MissionData(MissionType.DESTROY_AND_FINISH_IN_SECONDS, 400, 3, 60), MissionData(MissionType.DESTROY_OBSTACLES, 500, 5)),
            StationData(MissionData(MissionType.CROSS_THE_FINISH_LINE, 400), MissionData(MissionType.FINISH_IN_SECONDS, 500, 0, 50), MissionData(MissionType.DESTROY_OBSTACLES, 550, 4),
                MissionData(MissionType.DESTROY_AND_FINISH_IN_SECONDS, 650, 4, 75), MissionData(MissionType.FINISH_IN_SECONDS, 750, 0, 40)),
            StationData(MissionData(MissionType.CROSS_THE_FINISH_LINE, 600), MissionData(MissionType.DESTROY_OBSTACLES, 700, 5), MissionData(MissionType.FINISH_IN_SECONDS, 800, 0, 70),
                MissionData(MissionType.DESTROY_AND_FINISH_IN_SECONDS, 900, 5, 100), MissionData(MissionType.DESTROY_AND_FINISH_IN_SECONDS, 1000, 6, 90)),
        });
        var canvas = Obj("Canvas").transform;

        var reward = Ui("RewardDialogue", canvas);
        DialogueAnim(reward);
        Label(reward.transform, "Title", "STATION COMPLETED!");
        var rewardDialogue = Add<MissionFinishedDialogue>(reward, d => { d.rewardText = Label(reward.transform, "Reward"); d.rewardAmount = 25; });
        Btn(reward.transform, "Close", rewardDialogue.OnHidePressed);
        reward.SetActive(false);

        var board = Ui("Board", canvas);
        var indicators = Add<MapBoardIndicators>(Ui("Indicators", board.transform));
        var slots = new MapBoardIndicator[5];
        // Each of the five mission slots holds Completed, Current and Locked images. After the
        // loop the slots are assigned in order to mission1 to mission5.
        for (int i = 0; i < 5; i++)
        {
            var slot = Ui("Mission" + (i + 1), indicators.transform).transform;
            slots[i] = Add<MapBoardIndicator>(slot.gameObject, m =>
            {
                m.missionCompleted = Img(slot, "Completed").gameObject;
                m.missionCurrent = Img(slot, "Current").gameObject;
                m.missionLocked = Img(slot, "Locked").gameObject;
            });
        }
        (indicators.mission1, indicators.mission2, indicators.mission3, indicators.mission4, indicators.mission5) = (slots[0], slots[1], slots[2], slots[3], slots[4]);

        var description = Ui("Description", board.transform);
        var missionText = Ui("Mission", description.transform);
        var descNum = Add<MapBoardMissionDescNum>(missionText, d =>
        {
            d.titleText = Label(missionText.transform, "Title");
            d.descriptionText = Label(missionText.transform, "Text");
        });
        // The all-done label starts hidden, so at first only the mission text shows.
        var allDone = Label(description.transform, "AllDone", "ALL MISSIONS\nCOMPLETED").gameObject;
        allDone.SetActive(false);
        Add<MapBoardMissionDescription>(description, d => { d.missionDescription = descNum; d.allMissionsCompleted = allDone; });

        var buttons = Add<MapBoardButtonsManager>(Ui("Buttons", board.transform));
        // Both board buttons start inactive.
        buttons.chooseButton = MapBoardButton(buttons, "Choose", "CHOOSE");
        buttons.freerunButton = MapBoardButton(buttons, "FreeRun", "FREE RUN");

        var boardController = Add<MapBoardController>(board, b =>
        {
            b.stationManager = stationManager;
            b.indicatorManager = indicators;
            // The description component was added above, so it is fetched back with GetComponent.
            b.descriptionManager = description.GetComponent<MapBoardMissionDescription>();
            b.buttonManager = buttons;
            b.stationTitleText = Label(board.transform, "Title");
        });

        var map = Ui("Map", canvas);
        var mapStations = Add<MapStationManager>(map, m => { m.stationManager = stationManager; m.boardController = boardController; m.finishedDialogue = rewardDialogue; });
        // Station points are named Station1 up to StationCount, and no reference to them is kept
        // here.
        for (int i = 1; i <= StationCount; i++) StationPoint(map.transform, "Station" + i);

        var info = Ui("InfoBox", canvas);
        var infoBox = Add<MapInformationBox>(info, b => { b.stationManager = stationManager; b.informationText = Label(info.transform, "Text"); });
        // StationManager existed before the map stations and info box, so its links to them are
        // set only now.
        stationManager.stationManager = mapStations;
        stationManager.infoBox = infoBox;

        MapCurrency(canvas, "Coins", GarageCurrencyController.CurrencyType.COINS);
        MapCurrency(canvas, "Gems", GarageCurrencyController.CurrencyType.GEMS);
        Btn(canvas, "Back", boardController.OnBackButtonPressed);

        var rate = Ui("RateDialogue", canvas);
        DialogueAnim(rate);
        var rateDialogue = Add<RateDialogue>(rate, r =>
        {
            r.stationManager = stationManager;
            r.questionText = Label(rate.transform, "Question");
            // The Yes and No buttons are built inside the setup lambda with no click handler,
            // since rateDialogue is not yet assigned. Their listeners are added below by looking
            // the children up by name, so these names must match.
            r.yesButtonText = Label(Btn(rate.transform, "Yes", null).transform, "Text");
            r.noButtonText = Label(Btn(rate.transform, "No", null).transform, "Text");
        });
        rate.transform.Find("Yes").GetComponent<Button>().onClick.AddListener(rateDialogue.OnYesPressed);
        rate.transform.Find("No").GetComponent<Button>().onClick.AddListener(rateDialogue.OnNoPressed);

        var ad = Ui("Interstitial", canvas);
        DialogueAnim(ad);
        Btn(ad.transform, "Close", Add<InterstitialAdController>(ad).OnHidePressed);

        FadeScreen(canvas);
    }

    /// <summary>
    /// Reads exactly five missions from the params array; fewer throws IndexOutOfRangeException,
    /// and extras are ignored.
    /// </summary>
    static StationManager.StationEntry StationData(params StationManager.MissionEntry[] m) =>
        new StationManager.StationEntry { mission1 = m[0], mission2 = m[1], mission3 = m[2], mission4 = m[3], mission5 = m[4] };

    /// <summary>
    /// obstacles and seconds default to 0 for missions that need only a type and payout.
    /// </summary>
    static StationManager.MissionEntry MissionData(MissionType type, int payout, int obstacles = 0, int seconds = 0) =>
        new StationManager.MissionEntry { missionType = type, payout = payout, obstaclesCount = obstacles, timeLimit = seconds };

    /// <summary>
    /// Every board button shares manager.OnButtonPressed as its handler and starts inactive.
    /// </summary>
    static GameObject MapBoardButton(MapBoardButtonsManager manager, string name, string caption)
    {
        var b = Btn(manager.transform, name, manager.OnButtonPressed);
        Label(b.transform, "Text", caption);
        b.gameObject.SetActive(false);
        return b.gameObject;
    }

    /// <summary>A station point: one button per state (normal, new, completed, current, current completed) and the coming-soon sign.</summary>
    static void StationPoint(Transform map, string name)
    {
        var g = Ui(name, map);
        var p = Add<MapStationPoint>(g);
        // Each state button starts inactive and calls its own MapStationPoint method.
        GameObject State(string state, UnityEngine.Events.UnityAction click)
        {
            var b = Btn(g.transform, state, click).gameObject;
            b.SetActive(false);
            return b;
        }
        p.station = State("Station", p.OnStationPressed);
        p.stationNew = State("New", p.OnStationNewPressed);
        p.stationCompleted = State("Completed", p.OnStationCompleted);
        p.currentStation = State("Current", p.OnCurrentStation);
        p.currentStationCompleted = State("CurrentCompleted", p.OnCurrentStationCompleted);
        p.comingSoon = Label(g.transform, "ComingSoon", "COMING SOON").gameObject;
        p.comingSoon.SetActive(false);
    }

    /// <summary>
    /// The map counters get a non-looping Counting clip and no icon, unlike the garage's counters.
    /// </summary>
    static void MapCurrency(Transform canvas, string name, GarageCurrencyController.CurrencyType type)
    {
        var g = Ui(name, canvas);
        Add<AudioSource>(g, a => a.clip = Clip("Counting", 0.5f));
        Add<GarageCurrencyController>(g, c => { c.currencyType = type; c.amountText = Label(g.transform, "Amount"); c.countDuration = 0.5f; });
    }
}
