/*
 * Places a giant at a depth just below the bottom middle of the screen and moves it by changing
 * one offset, positionOffset. Sheep entering the danger zone push it forward, the last sheep
 * leaving pulls it back, and level end walks it to a fixed mark where it rages. A death-zone event
 * starts a grab animation. Sheep that touch the giant while that animation runs are pinned to its
 * palm, and the grab-end animation event picks success or failure from how many were caught. Start
 * subscribes the event handlers and OnDestroy removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cyclops : MonoBehaviour {
    
    #region Variables_Serialization
    [System.Serializable]
    public class AudioClips
    {
        public AudioClip enterCyclops;
        public AudioClip snatch;
        public AudioClip grabFail;
        public AudioClip rageFit;
        public AudioClip mocking;
        public AudioClip grab;
    }
    #endregion
    
    #region Variables
    public enum CyclopsState
    {
        RUNNING,
        ADVANCING,
        RETREATING,
        WALKINGTORAGE,
        RAGING
    }
    #endregion
    
    #region Variables_Serialization
    /// <summary>
    /// Clips are played through the shared AudioPool at cyclopsVolume.
    /// </summary>
    public AudioClips audioClips;
    public CyclopsState currentCyclopsState;
    /// <summary>
    /// Forward limit for ADVANCING; once the offset passes it, the giant stops there and switches
    /// to RUNNING.
    /// </summary>
    public float cyclopsInDangerzoneThreshold;
    /// <summary>
    /// Offset at which WALKINGTORAGE ends and RAGING begins.
    /// </summary>
    public float cyclopsNearTempleThreshold;
    public float positionOffsetIncreasePerSecond;
    public float cyclopsVolume = 1f;
    public TrailRenderer trailCyclopsHand;
    #endregion
    
    #region Variables_Private
    private Animator animator;
    private Bounds skinnedMeshBounds;
    /// <summary>
    /// Sheep caught during the current grab; OnGrabEnd reads its count and ClearGrab empties it.
    /// </summary>
    private IList<GameObject> currentlyGrabbedSheep;
    private AudioPool audioPool;
    /// <summary>
    /// Starts at 1, and RETREATING never lets the offset go below 1.
    /// </summary>
    private float positionOffset = 1f;
    /// <summary>
    /// Subtracted only in Update, so the first frame after Start sits one unit further forward than
    /// later frames.
    /// </summary>
    private float animationPositionCompensation = 1f;
    /// <summary>
    /// Blocks a second grab from starting until the OnGrabEnd animation event resets it.
    /// </summary>
    private bool isGrabbing;

    [SerializeField] private Transform modelGeo;
    [SerializeField] private Transform leftHand;
    [SerializeField] private Transform rightHandPalm;
    #endregion
    
    #region Methods_Unity
    public void Start () {
        audioPool = AudioPool.Instance;
        audioPool.PlaySound(-1, cyclopsVolume, this.audioClips.enterCyclops);
        animator = GetComponent <Animator>();
        currentlyGrabbedSheep = new List<GameObject>();
        // The model's local bounds put the giant's middle half its depth behind the screen-bottom
        // line, so its front edge lines up with that line.
        skinnedMeshBounds =  modelGeo.GetComponent<SkinnedMeshRenderer>().localBounds;
        transform.position = new Vector3(transform.position.x, 0,
                                         ProgressPoint.Instance.GetScreenMiddleBottom().z - skinnedMeshBounds.size.z / 2 + positionOffset);
        
        EventManager.OnEnterDangerZone += OnSheepEnterDangerZone;
        EventManager.OnEnterDeathZone += OnSheepEnterDeathZone;
        EventManager.OnLastSheepExitDangerZone += OnLastSheepExitDangerZone;
        LevelEvents.OnLevelEnd += RageOnLevelEnd;

        trailCyclopsHand.enabled = false;
        isGrabbing = false;
    }
    
    /// <summary>
    /// Each state moves the offset, then the z position is rebuilt from the screen bottom. For
    /// example, bottom z 10, depth 4, offset 1 and compensation 1 give z = 10 - 2 + 1 - 1 = 8.
    /// ADVANCING at 2 per second for a 0.5 s frame adds 1.
    /// </summary>
    public void Update () {
        switch (currentCyclopsState)
        {
            case CyclopsState.RUNNING:
                break;

            case CyclopsState.ADVANCING:
                this.positionOffset += this.positionOffsetIncreasePerSecond * Time.deltaTime;
                break;

            case CyclopsState.RETREATING:
                // While a grab's result animation plays, retreat pauses, but the position is still
                // rebuilt below because this only leaves the switch.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("GrabSucceed") || animator.GetCurrentAnimatorStateInfo(0).IsName("GrabFail"))
                    break;
                this.positionOffset -= this.positionOffsetIncreasePerSecond * Time.deltaTime;
                break;
                
            case CyclopsState.WALKINGTORAGE:
                this.positionOffset = Mathf.Min(this.positionOffset + this.positionOffsetIncreasePerSecond * Time.deltaTime, cyclopsNearTempleThreshold);
                break;
                
            case CyclopsState.RAGING:
                // Returns before the position update, so a raging giant stays where it was on the
                // last frame and no longer follows the screen.
                return;
        }
        
        transform.position = new Vector3(transform.position.x, transform.position.y,
                                         ProgressPoint.Instance.GetScreenMiddleBottom().z - skinnedMeshBounds.size.z / 2 + positionOffset - animationPositionCompensation );
        
        if (currentCyclopsState == CyclopsState.WALKINGTORAGE)
        {
            // The offset stops at the threshold, so a large deltaTime cannot carry the giant past it.
            if (positionOffset >= cyclopsNearTempleThreshold)
            {
                currentCyclopsState = CyclopsState.RAGING;
                positionOffset = cyclopsNearTempleThreshold;
                animator.SetBool("Enraged", true);
                audioPool.PlaySound(-1, cyclopsVolume, this.audioClips.rageFit);
            }
        }
        else if(currentCyclopsState == CyclopsState.ADVANCING && positionOffset > this.cyclopsInDangerzoneThreshold)
        {
            currentCyclopsState = CyclopsState.RUNNING;
            positionOffset = this.cyclopsInDangerzoneThreshold;
        }
        else if (currentCyclopsState == CyclopsState.RETREATING && positionOffset < 1f)
        {
            currentCyclopsState = CyclopsState.RUNNING;
            positionOffset = 1f;
        }
    }
    #endregion

    #region Methods_Public
    /// <summary>
    /// Sets ADVANCING whatever the current state is, and each call does so again.
    /// </summary>
    public void OnSheepEnterDangerZone(Sheep sheep)
    {
        this.currentCyclopsState = CyclopsState.ADVANCING;
    }
    
    public void OnLastSheepExitDangerZone(Sheep sheep)
    {
        this.currentCyclopsState = CyclopsState.RETREATING;
    }

    public void OnSheepEnterDeathZone(Sheep sheep)
    {
        // A death-zone entry during a running grab is ignored, so one swing covers every sheep
        // that arrives in the meantime.
        if (!isGrabbing)
        {
            isGrabbing = true;
            trailCyclopsHand.enabled = true;
            this.animator.SetTrigger("GrabRight");
            
            audioPool.PlaySound(-1, cyclopsVolume, this.audioClips.grab);
        }
    }
    
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Sheep" || collision.gameObject.tag == "Ball")
        {
            // Only contacts made while layer 0 is in the "Grab" state count, so touches at other
            // times do nothing.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Grab"))
            {
                var sheep = collision.gameObject.GetComponent<Sheep>();
                sheep.ChangeState(Sheep.SheepState.DEAD);
                sheep.DisableAllFeedback();
                // Parenting to the palm with a zero local position makes the sheep follow the hand
                // as it animates.
                sheep.transform.parent = this.rightHandPalm;
                sheep.transform.localPosition = new Vector3(0,0,0);
                currentlyGrabbedSheep.Add(sheep.gameObject);
            }
        }
    }

    public void OnDestroy()
    {
        EventManager.OnEnterDangerZone -= OnSheepEnterDangerZone;
        EventManager.OnEnterDeathZone -= OnSheepEnterDeathZone;
        EventManager.OnLastSheepExitDangerZone -= OnLastSheepExitDangerZone;
        LevelEvents.OnLevelEnd -= RageOnLevelEnd;
    }

    /// <summary>
    /// Animation event
    /// </summary>
    public void OnGrabEnd()
    {
        // Clearing these here lets the next death-zone entry start a new grab.
        isGrabbing = false;
        trailCyclopsHand.enabled = false;
        
        // Sheep still in the list from an earlier grab that ClearGrab has not emptied also count
        // as a success here.
        if (currentlyGrabbedSheep.Count > 0)
        {
            this.animator.SetTrigger("GrabSucceed");
            audioPool.PlaySound(-1, cyclopsVolume, this.audioClips.snatch);
        }
        else
        {
            this.animator.SetTrigger("GrabFail");

            audioPool.PlaySound(-1, cyclopsVolume, this.audioClips.grabFail);
        }
    }
    
    /// <summary>
    /// Grabbed sheep are deactivated, not destroyed, and the list is emptied so the next grab
    /// starts from zero.
    /// </summary>
    public void ClearGrab()
    {
        foreach(var sheep in currentlyGrabbedSheep)
        {
            sheep.SetActive(false);
        }
        currentlyGrabbedSheep.Clear();

        trailCyclopsHand.enabled = false;
    }
    #endregion
    
    #region Methods_Private
    /// <summary>
    /// Ends the level by dropping any held sheep and walking the giant toward the rage mark.
    /// </summary>
    private void RageOnLevelEnd(ScoreScreen.ScoreScreenInfo scoreInfo)
    {
        currentCyclopsState = CyclopsState.WALKINGTORAGE;
        ClearGrab();
    }
    #endregion
}
