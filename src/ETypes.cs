/// <summary>
/// Gathers the enums shared across the game as nested types of one MonoBehaviour, so other code
/// refers to them as ETypes.Name. The class itself has no fields or methods. Values from here drive
/// object placement, player state and the telegrams passed to MessageDispatcher.
/// </summary>
public class ETypes : UnityEngine.MonoBehaviour {
    public enum PlayerAction
    {
        none,
        breatheIn,
        breatheOut,
        handUpLeft,
        handUpRight,
        handMidLeft,
        handMidRight,
        handDownLeft,
        handDownRight,
        fistSqueezeLeft,
        fistSqueezeRight,
        fistOpenLeft,
        fistOpenRight,
        turnLeft,
        turnRight,
        stretchLegLeft,
        stretchLegRight,
        crossLegLeft,
        crossLegRight,
        lieBack,
        lieLeft,
        lieRight,
        sitUp,
        clap,
        focusONobject,
        focusOFFobject,
        /// <summary>
        /// IdleTimerExhibition sends goBack to EnvObjCamHolder to take the player out of an
        /// interior.
        /// </summary>
        goBack,
        objectSelected,
        objectDeselected
    }

    /// <summary>
    /// Sets how PlaceNewObject picks a building. specific uses the given index. increment advances
    /// currentBuildingType and places nothing once it passes the last building type. random reaches
    /// the default case, which leaves the index at 0.
    /// </summary>
    public enum AddEnvObjBy
    {
        specific = 0,
        random = 1,
        increment = 2
    }

    // for EnvObjects and EnvObjectCam Camera
    public enum EnvObjectCamState
    {
            off = 0,
        plantMask = 1,
            enterInterior = 2,
            exitInterior = 3
    }

    public enum GazeState
    {
        averted = 0,
        oneWay = 1,
        twoWay = 2
    }

    public enum InteriorSpotType
    {
        undesignated = 0,
        utensil = 1,
        furnitureSmall = 2,
        tool = 3,
        medObj = 4
    }

    public enum SkyboxState
    {
        originalColor = 0,
        tinted = 1
    }

    public enum ScotomaState
    {
        none = 0,
        maxSize = 1,
        minSize = 2,
        widening = 3,
        shrinking = 4
    }

    /// <summary>
    /// IntroScript reacts only to playerLoaded, which starts its fade-out.
    /// </summary>
    public enum GeneralMessage
    {
        none = 0,
        debugLog = 1,
        OnEnter = 2,
        OnExit = 3,
        playerLoaded = 4,
        newPlayer = 5,
    }

    public enum HandState
    {
        open = 0,
        closed = 1,
        divergent = 2
    }

    public enum ArmState
    {
        mid = 0,
        up = 1,
        down = 2,
        divergent = 3
    }

    public enum LegState
    {
        crossed = 0,
        stretched = 1,
        lyingDown = 2,
        divergent = 3
    }

    public enum BreathState
    {
        inBreath = 0,
        outBreath = 1
    }

    public enum TorsoState
    {
        sitUp = 0,
        lieBack = 1,
        lieLeft = 2,
        lieRight = 3
    }

    public enum StickState
    {
        center = 0,
        left = 1,
        right = 2,
        up = 3,
        down = 4
    }

    /// <summary>
    /// average is listed first, so it is the default value 0 of a field of this type; the same
    /// holds for Lengthiness and Speediness.
    /// </summary>
    public enum Size
    {
        average,
        large,
        small,
    }
    public enum Lengthiness
    {
        average,
        longish,
        shortish,
    }

    public enum Speediness
    {
        average,
        fast,
        slow,
    }

    // judge state included in Player Data
    public enum GenericJudgment
    {
        average,
        high,
        low,
    }
    
    /// <summary>
    /// Only none is given a value; the rest count up from it in listed order, so baffled is 1 and
    /// transcendent is 21, and inserting a member shifts every later value.
    /// </summary>
    public enum EmotionState
    {
        none = 0,

        baffled,
        bored,
        confused,
        contemplative,
        curious,
        delighted,
        fulfilled,
        hell,
        hypnotized,
        impatient,  
        interested,
        intrigued,
        itchy,        
        mesmerized,
        mindful,
        overstimulated,
        rapt,
        selfDestruct,
        tenderness,
        uninterested,

        transcendent,
    }

    /// <summary>
    /// Instructions saves the current value in previousPlayerState before switching to instructions
    /// and restores it on hide; IdleTimerExhibition checks for interior.
    /// </summary>
    public enum PlayerState
    {
        normal = 0,
        interior,
        lookingUp,
        instructions,
        calibrating
    }


    public enum DrawState { paused, drawing }

    
    
    public enum PlayerAnalyses
    {
        none = 0,

        armsUp,
        armsMid,
        armsDown,
        armsDivergent,

        legsCrossed,
        legsStretched,
        legsLyingDown,
        legsDivergent,

        handsClosed,
        handsOpen,
        handsDivergent,

        breathe30Sec,
        armsUpDown3x,
        breathe10Sec

    }   

    public enum GenericState
    {
        inactive = 0,
        active = 1
    }

    /// <summary>
    /// PlaceNewObject picks from the animal or building arrays by this value and returns without
    /// placing anything for undesignated.
    /// </summary>
    public enum EnvObjType
    {
        undesignated = 0,
        animal = 1,
        building = 2
    }


    public enum DrawJudgment
    {
        none = 0,

        big,
        curvy,
        fast,
        hesitant,
        longDrawing,
        longTime,
        repetitive,
        shortDrawing,
        shortTime,
        slow,
        small,
        straight,
        unique
    }

    public enum PlayerCamState
    {
        normal = 0,
        blurry = 1
    }

    public enum WritingType
    {
        sentenceFull = 0,
        fragmentsCombined = 1,
        list = 2,
        none = 3
    }


}
