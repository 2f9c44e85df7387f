/*
 * Drives one court player: Awake splits the current level's property string into levelData, picks
 * the gender from it, shows the matching body model with its skin texture and adds hand trackers.
 * Start then sets the first role from the object's name, builds the PlayerStates machine,
 * subscribes to the match's preHandler and dresses the model with hair and cloth textures. Update
 * hands every frame to the state machine, and match events reach it only while the match is
 * playing. Red-team players (names ending R1 or R2) take most stats from PlayingData and the rest
 * from levelData. Ball forecasts share one lazily built PosVelSim, so each forecast resets it.
 */
using UnityEngine;

public class Player : MatchBehavior
{
    public enum PlayerRole
    {
        MainPlayer,
        AssistPlayer,
        ToBeDecided
    }

    public static readonly string GENDER_KEY = "genderKey";
    public static readonly string MODEL_NAME_M = "nanren";
    public static readonly string MODEL_NAME_F = "nvren";
    /// <summary>
    /// Gender codes kept in gender; Awake maps the level data's sex field onto them, and the stat
    /// getters and getModelName branch on them.
    /// </summary>
    public static readonly int FEMALE = 1;
    public static readonly int MALE = 0;
    /// <summary>
    /// Values of operateLevel: 0 applies no bonus, OPERATE_SHORT applies the yellow bonus and any
    /// other value applies the green bonus in getAttackPro.
    /// </summary>
    public static readonly int OPERATE_SHORT = 1;
    public static readonly int OPERATE_LONG = 2;
    /// <summary>
    /// Name of the bone under the active model that addHair parents hair prefabs to.
    /// </summary>
    private static readonly string HAIRPARENT = "Head_M";

    /// <summary>
    /// Resource paths for hair prefabs; Start indexes them with PlayingData.getHairNum() for the
    /// red team or Random.Range(0, 6) otherwise, so the six entries match that range.
    /// </summary>
    private static readonly string[] womanHairs = new string[] { "womenHair/nvren_toufa_1", "womenHair/nvren_toufa_2", "womenHair/nvren_toufa_3", "womenHair/nvren_toufa_4", "womenHair/nvren_toufa_5", "womenHair/nvren_toufa_6" };

    private static readonly string[] manHairs = new string[] { "manHair/nan_toufa_1", "manHair/nan_toufa_2", "manHair/nan_toufa_3", "manHair/nan_toufa_4", "manHair/nan_toufa_5", "manHair/nan_toufa_6" };

    public static readonly float WOMEN_HEIGHT = 1.94f;
    public static readonly float personSpeed = 7.5f;

    public static readonly string ani_run = "paobu";

    public static readonly string ani_digBall = "jiuqiu";   // 救球
    public static readonly string ani_setUp = "tuoqiu";     // 托球

    /// <summary>
    /// Animation clip names gathered from the state classes' constants and the local ones above.
    /// </summary>
    public static readonly string[] anis =
    {
        ServeBall.ANI_SERVEBALL,
        ReceiveBall.ANI_RECEIVEBALL,
        SpikeBall.ANI_SPIKE,
        BlockBall.ANI_BLOCK,
        ani_run,
        ani_digBall,
        ani_setUp,
        IdleBreath.ANI_BREATH,
        IdleBreath.ANI_STANDBREATH,
    };

    /// <summary>
    /// Run speed range in metres per second; getRawRunSpeed maps the 0–100 speed property linearly
    /// onto it.
    /// </summary>
    public static readonly float MIN_RAW_RUN_SPEED = 3.2f;
    public static readonly float MAX_RAW_RUN_SPEED = 4.4f;

    // 原地跑动动画。米/秒
    public static readonly float ANI_STAND_RUN_SPEED = 3.7f;

    // 度/秒
    public static readonly float RAW_ROTATE_SPEED = 720f;

    /// <summary>
    /// Stats live on a 0–100 scale; the float bonuses are normalised by this span, and getAttackPro
    /// uses it to size its random band.
    /// </summary>
    private static readonly float MIN_PROPERTY_VALUE = 0f;

    private static readonly float MAX_PROPERTY_VALUE = 100f;

    public float attack;

    public float defense;

    public float speedProperty;

    public float accurate;

    public float accurateRadius;

    /// <summary>
    /// Fields of this level's player property string, indexed by PlayingData.levelTerm and parsed
    /// with int.Parse on each read, so a non-numeric field throws.
    /// </summary>
    private string[] levelData;

    /// <summary>
    /// Bonus percentages on the 0–100 scale; getFloatGreen and getFloatYellow turn them into
    /// fractions.
    /// </summary>
    public float floatGreen;
    public float floatYellow;

    /// <summary>
    /// Set by callers and read by getAttackPro, which resets it to 0 when asked to clear.
    /// </summary>
    private int operateLevel;

    private PlayerStates playerStates;

    private GameObject model = null;

    private int gender;

    /// <summary>
    /// The enum default is MainPlayer, not ToBeDecided; Start gives the real first value, and
    /// setPlayerRole only accepts a change after clearPlayerRole has set ToBeDecided.
    /// </summary>
    private PlayerRole playerRole;

    public Team team;

    public SkinnedMeshRenderer manSkinObj;
    public SkinnedMeshRenderer womanSkinObj;
    public SkinnedMeshRenderer manClothObj;
    public SkinnedMeshRenderer womanClothObj;

    public PositionTracker leftHandTracker;

    public PositionTracker rightHandTracker;

    /// <summary>
    /// Side of the net, taken in Awake from the sign of z; Mathf.Sign returns 1 for 0, so the value
    /// is 1 or -1.
    /// </summary>
    protected int whichPartGround = 0;

    /// <summary>
    /// Both are built on first request by getAnimation and getPosVelSim.
    /// </summary>
    private AniProxy aniProxy;
    private PosVelSim posVelSim;

    // 球员移动时候，是否自动在镜头中保留本人。
    // 指定要move，landTarget等操作后下一步不进行镜头跟随。操作执行的时候就Player被禁用cam follow。
    private bool disableNextCamFollow = false;

    /// <summary>
    /// Shown only while this player is the controlled role, see roleChanged.
    /// </summary>
    public GameObject shadow;

    /// <summary>
    /// 获取球员实际移动跑动速度。
    /// </summary>
    /// <returns></returns>
    public float getRawRunSpeed()
    {
        // Example: speed property 50 gives 3.2 + 1.2 × 0.5 = 3.8 m/s, and 100 gives 4.4; there is
        // no clamp, so values outside 0–100 go past the range.
        float runRange = MAX_RAW_RUN_SPEED - MIN_RAW_RUN_SPEED;
        float runFactor = this.getSpeedProperty() / MAX_PROPERTY_VALUE;

        float rawRunSpeed = MIN_RAW_RUN_SPEED + runRange * runFactor;
        return this.getFatigueRawSpeed(rawRunSpeed);
    }

    /// <summary>
    /// Passes the speed through unchanged.
    /// </summary>
    private float getFatigueRawSpeed(float rawRunSpeed)
    {
        return rawRunSpeed;
    }

    public float getRawRotateSpeed()
    {
        return RAW_ROTATE_SPEED;    
    }

    public void setOperateLevel(int level)
    {
        this.operateLevel = level;
    }

    public int getOperateLevel()
    {
        return this.operateLevel;
    }

    /// <summary>
    /// Example: floatGreen 20 gives 20 / 100 = 0.2, which callers apply as a factor of 1.2.
    /// </summary>
    public float getFloatGreen()
    {
        return floatGreen / (MAX_PROPERTY_VALUE - MIN_PROPERTY_VALUE);
    }

    public float getFloatYellow()
    {
        return floatYellow / (MAX_PROPERTY_VALUE - MIN_PROPERTY_VALUE);
    }

    /// <summary>
    /// Red-team players read the gendered value from PlayingData; everyone else reads the level's
    /// speed field.
    /// </summary>
    public float getSpeedProperty()
    {
        if (this.isRedTeam())
        {
            if (this.gender == MALE)
            {
                return PlayingData.getPropertyNum((int)PlayingData.playerProperty.speedMan);
            }
            return PlayingData.getPropertyNum((int)PlayingData.playerProperty.speedWoman);
        }
        return int.Parse(levelData[(int)PlayingData.levelTerm.speed]);
    }

    /// <summary>
    /// Decides the team by name suffix, while Awake and Start compare team with match.redTeam.
    /// </summary>
    public bool isRedTeam()
    {
        return name.EndsWith("R1") || name.EndsWith("R2");
    }

    public float getAttackProperty()
    {
        if (this.isRedTeam())
        {
            if (this.gender == MALE)
            {
                return PlayingData.getPropertyNum((int)PlayingData.playerProperty.attackMan);

            }
            return PlayingData.getPropertyNum((int)PlayingData.playerProperty.attackWoman);
        }
        return int.Parse(levelData[(int)PlayingData.levelTerm.attack]);
    }

    public float getDefenseProperty()
    {
        if (this.isRedTeam())
        {
            if (this.gender == MALE)
            {
                return PlayingData.getPropertyNum((int)PlayingData.playerProperty.defenceMan);
            }
            return PlayingData.getPropertyNum((int)PlayingData.playerProperty.defenceWoman);
        }
        return int.Parse(levelData[(int)PlayingData.levelTerm.defence]);
    }

    /// <summary>
    /// Reads levelData for every player, red team included.
    /// </summary>
    public float getHangingBallProperty()
    {
        return int.Parse(levelData[(int)PlayingData.levelTerm.hangingBall]);
    }

    /// <summary>
    /// floatLevel 0 gives the base value, 1 adds the yellow bonus and any other value adds the
    /// green one; for the red team the base is also stored in accurate. Example: base 60 with
    /// floatYellow 20 and floatLevel 1 gives 60 × 1.2 = 72.
    /// </summary>
    public float getAccurateProperty(int floatLevel)
    {
        if (this.isRedTeam())
        {
            if (this.gender == MALE)
            {
                accurate = PlayingData.getPropertyNum((int)PlayingData.playerProperty.accurateMan);
            }
            else
            {
                accurate = PlayingData.getPropertyNum((int)PlayingData.playerProperty.accurateWoman);
            }
            if (floatLevel == 0)
            {
                return accurate;
            }
            if (floatLevel == 1)
            {
                return accurate * (1 + this.getFloatYellow());
            }
            return accurate * (1 + this.getFloatGreen());
        }
        if (floatLevel == 0)
        {
            return int.Parse(levelData[(int)PlayingData.levelTerm.accurate]);
        }
        if (floatLevel == 1)
        {
            return int.Parse(levelData[(int)PlayingData.levelTerm.accurate]) * (1 + this.getFloatYellow());
        }
        return int.Parse(levelData[(int)PlayingData.levelTerm.accurate]) * (1 + this.getFloatGreen());
    }

    public float getDragScale()
    {
        return 0.7f;
    }

    /// <summary>
    /// Takes the radius from the match, not from this player's accurateRadius field.
    /// </summary>
    public float getAccurateRadius()
    {
        return this.getMatch().accurateRadius;
    }

    /// <summary>
    /// 获取球员攻防比。0：防球球员必定防球失败，1：攻球球员必定攻球成功。
    /// 0.5的时候为攻防五五开。
    /// </summary>
    /// <param name="attacker">Attacker.</param>
    /// <param name="defenser">Defenser.</param>
    /// <param name="halfRangeRatio">0.05~1. 攻防随机影响范围</param>
    /// <returns></returns>
    public static float getAttackPro(Player attacker, Player defenser, float halfRangeRatio, bool isClear)
    {
        // .05~1
        halfRangeRatio = Mathf.Clamp(halfRangeRatio, 0.05f, 1);
        // The operate level picks the bonus, so a boosted attacker with attack 50 and floatGreen
        // 20 counts as 60.
        float attack;
        if (attacker.getOperateLevel() == 0)
        {
            attack = attacker.getAttackProperty();
        }
        else if (attacker.getOperateLevel() == OPERATE_SHORT)
        {
            attack = attacker.getAttackProperty() * (1 + attacker.getFloatYellow());
        }
        else
        {
            attack = attacker.getAttackProperty() * (1 + attacker.getFloatGreen());
        }

        float defen;
        if (defenser.getOperateLevel() == 0)
        {
            defen = defenser.getDefenseProperty();
        }
        else if (defenser.getOperateLevel() == OPERATE_SHORT)
        {
            defen = (defenser.getDefenseProperty() * (1 + defenser.getFloatYellow()));
        }
        else
        {
            defen = (defenser.getDefenseProperty() * (1 + defenser.getFloatGreen()));
        }

        // Positive when attack beats defence.
        float centerDif = attack - defen;

        // The levels are cleared only after both stats are read, so the bonus applies to this call
        // and later calls see level 0.
        if (isClear)
        {
            attacker.setOperateLevel(0);
            defenser.setOperateLevel(0);
        }

        // Example: halfRangeRatio 0.5 gives overRange 50; attack 70 against defence 50 gives (20 +
        // 50) / 100 = 0.7. A gap of 50 or more clamps to 1, and -50 or less to 0. The 0.05 floor
        // keeps overRange at least 5, so the divisor is never zero.
        float overRange = (MAX_PROPERTY_VALUE - MIN_PROPERTY_VALUE) * halfRangeRatio;
        float ratio = (centerDif + overRange) / ((2 * overRange));
        return Mathf.Clamp(ratio, 0, 1);
    }

    public int getPlayerState()
    {
        return this.playerStates.getCurrentStateIndex();
    }

    /// <summary>
    /// Returns -1 when the DigBall state is missing or is not a DigBall.
    /// </summary>
    public float getMinDigDisFromBall()
    {
        PlayerState ps = this.playerStates.getPlayerState(PlayerStates.DigBall);
        DigBall db = ps as DigBall;
        if (db != null)
        {
            return db.getMinDigDisFromBall();
        }
        return -1;
    }

    public int getGender()
    {
        return this.gender;
    }

    public PlayerRole getPlayerRole()
    {
        return this.playerRole;
    }

    /// <summary>
    /// Skips the checks of the public setters and refreshes the shadow through roleChanged.
    /// </summary>
    private void setPlayerRoleInner(PlayerRole playerRole)
    {
        this.playerRole = playerRole;
        this.roleChanged();
    }

    /// <summary>
    /// Only allowed while the current state is TeamPrepare; otherwise it logs an error and the role
    /// stays as it is.
    /// </summary>
    public void clearPlayerRole()
    {
        AbstractState curState = this.playerStates.getCurrentState();
        if (curState is TeamPrepare)
        {
            this.setPlayerRoleInner(PlayerRole.ToBeDecided);
        }
        else
        {
            Debug.LogError("clearPlayerRole only allow in TeamPrepare. But curState is " + curState.GetType().Name);
        }
    }

    /// <summary>
    /// Accepted only from ToBeDecided, so each clearPlayerRole allows one setPlayerRole; later
    /// calls log an error and change nothing.
    /// </summary>
    public void setPlayerRole(PlayerRole playerRole)
    {
        if (this.getPlayerRole() == PlayerRole.ToBeDecided)
        {
            this.setPlayerRoleInner(playerRole);
        }
        else
        {
            Debug.LogError("player role has be setted...playerRole:" + playerRole);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Each level has one entry in playerPropertyData, split on
        // GlobalDefine.Data_Little_Symbol.
        this.levelData = PlayingData.playerPropertyData[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol);
        // The sex field uses 0 for FEMALE and 1 for MALE; any other value falls back to the name,
        // where a name ending in "2" is male.
        if (int.Parse(levelData[(int)PlayingData.levelTerm.sex]) == 0)
        {
            this.gender = Player.FEMALE;
        }
        else if (int.Parse(levelData[(int)PlayingData.levelTerm.sex]) == 1)
        {
            this.gender = Player.MALE;
        }
        else
        {
            this.gender = this.name.EndsWith("2") ? MALE : FEMALE;
        }

        // Both body models must be children of this object, since .gameObject is read from each
        // lookup.
        GameObject men = this.transform.FindChild(Player.MODEL_NAME_M).gameObject;
        GameObject women = this.transform.FindChild(Player.MODEL_NAME_F).gameObject;

        // 默认要设为false。为后面根据实际情况设置。
        women.SetActiveRecursively(false);
        // Both are switched off first so only the model for this gender ends up active.
        men.SetActiveRecursively(false);

        if (this.gender == MALE)
        {
            men.SetActiveRecursively(true);
            if (this.team == this.match.redTeam)
            {
                // The red team uses the player's chosen skin index; other teams use the level's
                // skin field, which counts from 1, hence the -1.
                this.manSkinObj.material.mainTexture = this.match.manSkin[PlayingData.getManSkinNum()];
            }
            else
            {
                this.manSkinObj.material.mainTexture = this.match.manSkin[int.Parse(levelData[(int)PlayingData.levelTerm.skinMan]) - 1];
            }
        }
        else
        {
            women.SetActiveRecursively(true);
            if (this.team == this.match.redTeam)
            {
                this.womanSkinObj.material.mainTexture = this.match.womanSkin[PlayingData.getWomanSkinNum()];
            }
            else
            {
                this.womanSkinObj.material.mainTexture = this.match.womanSkin[int.Parse(levelData[(int)PlayingData.levelTerm.skinWoman]) - 1];
            }
        }

        // Must follow the gender choice, because the trackers are found under the model named by
        // getModelName.
        this.addLeftHandTracker();
        this.addRightHandTracker();

        // Cached once here; isControlledRole, ballWillFallInMyGround and getTeamFaceTo all depend
        // on it.
        this.whichPartGround = (int)Mathf.Sign(this.transform.position.z);
        // The active body model; getAnimation and Start read its animation component.
        this.model = this.transform.FindChild(this.getModelName()).gameObject;
    }

    public string getModelName()
    {
        if (this.getGender() == FEMALE)
        {
            return MODEL_NAME_F;
        }
        return MODEL_NAME_M;
    }

    protected void Start()
    {
        // A name ending in "1" makes the main player; any other name makes the assist player.
        PlayerRole playerRole = name.EndsWith("1") ? PlayerRole.MainPlayer : PlayerRole.AssistPlayer;
        this.setPlayerRoleInner(playerRole);

        // Built here, not in Awake; Update and getPlayerState need it, and preMatchHandleEvent
        // checks it for null.
        this.playerStates = new PlayerStates(this);
        this.playerStates.init();

        this.match.preHandler += this.preMatchHandleEvent;

        if (this.team == this.match.redTeam)
        {
            if (this.getGender() == FEMALE)
            {
                this.addHair(womanHairs[PlayingData.getHairNum()]);
            }
            else
            {
                this.addHair(manHairs[PlayingData.getHairNum()]);
            }
            // Clothes change only when a country is chosen; a fashion cloth above 0 overrides the
            // country, whose texture name is the first field of its countryList entry.
            if (PlayingData.getChooseCountry() >= 0)
            {
                if (PlayingData.getFashionCloth() > 0)
                {
                    this.manClothObj.material.mainTexture = Resources.Load("ManCloth/" + PlayingData.getFashionCloth()) as Texture;
                    this.womanClothObj.material.mainTexture = Resources.Load("WomanCloth/" + PlayingData.getFashionCloth()) as Texture;
                }
                else
                {
                    this.manClothObj.material.mainTexture = Resources.Load("ManCloth/" + PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                    this.womanClothObj.material.mainTexture = Resources.Load("WomanCloth/" + PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                }

            }
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so this is 0–5, matching the six
            // hair paths.
            int randomHair = Random.Range(0, 6);
            if (this.getGender() == FEMALE)
            {
                this.addHair(womanHairs[randomHair]);
            }
            else
            {
                this.addHair(manHairs[randomHair]);
            }
            // 过场也用到Player, 要先判断level是否大于24
            if (PlayingData.levelNumber >= 25)
            {
                if (PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0].Equals(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]))
                {
                    this.manClothObj.material.mainTexture = Resources.Load("ManCloth/" + PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                    this.womanClothObj.material.mainTexture = Resources.Load("WomanCloth/" + PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                }
                else
                {
                    this.manClothObj.material.mainTexture = Resources.Load("ManCloth/" + PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                    this.womanClothObj.material.mainTexture = Resources.Load("WomanCloth/" + PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                }
            }
            else
            {
                if (PlayingData.levelOrder[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol)[0].Equals(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]))
                {
                    this.manClothObj.material.mainTexture = Resources.Load("ManCloth/" + PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                    this.womanClothObj.material.mainTexture = Resources.Load("WomanCloth/" + PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                }
                else
                {
                    this.manClothObj.material.mainTexture = Resources.Load("ManCloth/" + PlayingData.levelOrder[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                    this.womanClothObj.material.mainTexture = Resources.Load("WomanCloth/" + PlayingData.levelOrder[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
                }
            }
        }

        // Resets the run clip to normal playback speed.
        AnimationState aniState = this.model.animation[Player.ani_run];
        aniState.speed = 1f;
    }

    /// <summary>
    /// Replaces only the state machine; role, side and appearance stay as they are.
    /// </summary>
    public void restartBegin()
    {
        this.playerStates = new PlayerStates(this);
        this.playerStates.init();
    }

    private void addHair(string hairName)
    {
        // Looks up the Head_M bone of the active model; nothing is added when that bone is not
        // found or when a child named hairName is already under it.
        GameObject hairParent = MatchBehavior.findChild(this.findChild(this.getModelName()), HAIRPARENT);
        if (hairParent != null)
        {
            Transform existingHair = hairParent.transform.FindChild(hairName);
            if (existingHair == null)
            {
                Object hairPrefab = Resources.Load(hairName, typeof(GameObject));
                GameObject hair = GameObject.Instantiate(hairPrefab) as GameObject;
                hair.transform.parent = hairParent.transform;
                // Zero local position and rotation place the prefab exactly on the head bone.
                hair.transform.localPosition = new Vector3(0, 0, 0);
                hair.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }

    private void preMatchHandleEvent(MatchEvent e)
    {
        // Events are ignored unless the match is in IsPlaying.
        Match.MatchState mstate = e.match.getMatchState();
        if (mstate != Match.MatchState.IsPlaying)
        {
            return;
        }

        if (this.playerStates != null)
        {
            // The states see tag as false while they handle the event, and it is reset to null
            // afterwards.
            e.tag = false;
            this.playerStates.preMatchHandleEvent(e);
            e.tag = null;
        }
    }

    private void Update()
    {
        this.playerStates.update();
    }

    public void setPlayerPosition(Vector3 newPosition)
    {
        this.transform.position = newPosition;
    }

    public void tellCameraPlayerGoto(Vector3 playerGoto)
    {
        this.tellCameraPlayerGoto(playerGoto, 1f);
    }

    /// <summary>
    /// Only the controlled role moves the camera, with moveBoost passed on to the match.
    /// </summary>
    public void tellCameraPlayerGoto(Vector3 playerGoto, float moveBoost)
    {
        if (this.isControlledRole())
        {
            this.match.updateCamera(this, playerGoto, moveBoost);
        }
    }

    private void addLeftHandTracker()
    {
        GameObject modelObject = this.findChild(this.getModelName());
        GameObject leftHandByBall = MatchBehavior.findChild(modelObject, "MiddleFinger1_L");
        // Adds a tracker to the middle finger bone, replacing whatever the public field held.
        this.leftHandTracker = leftHandByBall.AddComponent<PositionTracker>();

    }

    private void addRightHandTracker()
    {
        GameObject modelObject = this.findChild(this.getModelName());
        GameObject rightHandByBall = MatchBehavior.findChild(modelObject, "MiddleFinger1_R");
        this.rightHandTracker = rightHandByBall.AddComponent<PositionTracker>();
    }

    public int getWhichPartGround()
    {
        return this.whichPartGround;
    }

    public AniProxy getAnimation()
    {
        if (this.aniProxy == null)
        {
            this.aniProxy = new AniProxy(this.model.animation);
        }
        return this.aniProxy;
    }

    /// <summary>
    /// A serving team sends its main player to ServeBall and its assist player to BlockBall; a
    /// receiving team uses WaitReturn and AssistReceiveBall. A ToBeDecided role switches no state.
    /// </summary>
    public void beginRound(bool teamServe, Player.PlayerRole role)
    {
        // TeamPrepare.confirmPlayerRole定下面设置PlayerState。
        this.setPlayerRoleInner(role);
        if (teamServe)
        {
            if (role == PlayerRole.MainPlayer)
            {
                this.playerStates.switchState(PlayerStates.ServeBall);
            }
            if (role == PlayerRole.AssistPlayer)
            {
                this.playerStates.switchState(PlayerStates.BlockBall);
            }
        }
        else
        {
            if (role == PlayerRole.MainPlayer)
            {
                this.playerStates.switchState(PlayerStates.WaitReturn);
            }
            if (role == PlayerRole.AssistPlayer)
            {
                this.playerStates.switchState(PlayerStates.AssistReceiveBall);
            }
        }
    }

    public PosVelSim getPosVelSim()
    {
        if (this.posVelSim == null)
        {
            this.posVelSim = new PosVelSim(this);
        }
        return this.posVelSim;
    }

    /// <summary>
    /// Overload for callers that don't need the flight time.
    /// </summary>
    public Vector3 forCastBallPos(float hGoal)
    {
        float needTime = 0;
        return this.forCastBallPos(hGoal, out needTime);
    }

    // 预测球到达hGoal的位置，不受球落到地面影响
    public Vector3 forCastBallPos(float hGoal, out float needTime)
    {
        // Seeds the shared simulator with the ball's current rigidbody position and velocity, then
        // advances it to the height hGoal.
        VolleyBall ball = this.getMatch().volleyBall;

        Vector3 speed = ball.rigidbody.velocity;
        Vector3 pos = ball.rigidbody.position;
        PosVelSim posVelSim = this.getPosVelSim();
        posVelSim.reset(pos, speed, 0);
        posVelSim.setY(hGoal, true);
        needTime = posVelSim.getTime();
        return posVelSim.getPos();
    }

    // 判断球的落点是否落在球员本地场地而不出界。
    public bool ballWillFallInMyGround()
    {
        return this.ballWillFallIn(this.getWhichPartGround());
    }

    // 判断球的落点是否落在球员本地场地而不出界。
    public bool ballWillFallIn(int whichPartGround)
    {
        // The court spans x from -4 to 4 and z from -8 to 8; the side picks the half, so side 1
        // checks z in (0, 8). The tests are strict, so a landing exactly on a line counts as out.
        Vector3 ball = this.forCastBallPos(0);
        float xMin = -4f;
        float xMax = 4f;
        float zMin = -8f;
        float zMax = 8f;
        if (whichPartGround > 0)
        {
            zMin = 0;
        }
        else
        {
            zMax = 0;
        }
        return ball.x < xMax && ball.x > xMin && ball.z < zMax && ball.z > zMin;
    }

    // 根据球速和高度，计算距离地面的时间。
    public float estimateTimeLeft(VolleyBall ball, float height)
    {
        // Resets the same simulator as forCastBallPos, so the two must not be interleaved.
        PosVelSim posVelSim = this.getPosVelSim();
        posVelSim.reset(ball.rigidbody.position, ball.rigidbody.velocity, 0);
        posVelSim.setY(height, true);
        return posVelSim.getTime();
    }

    public float getRotate()
    {
        return this.transform.rotation.eulerAngles.y;
    }

    public Vector3 findBestAvoid(Vector3 avoidPos)
    {
        Vector3 result = avoidPos;
        // The point moves a quarter of the court width towards the centre in x, and in z away from
        // the line at ±2 metres, with up to half a metre of random jitter. Example: z = 5 gives
        // signZ 1 and moves back towards the net; z = 1 gives -1 and moves outward.
        float sign = Mathf.Sign(avoidPos.x);
        float signZ = 0;
        if (avoidPos.z > 0)
        {
            signZ = Mathf.Sign(avoidPos.z - 2f);
        }
        else
        {
            signZ = Mathf.Sign(avoidPos.z - -2f);
        }
        float avoidDistance = Consts.GROUND_WIDTH / 4;
        result.x -= avoidDistance * sign + MathU.randF(-0.5f, 0.5f);
        result.z -= avoidDistance * signZ + MathU.randF(-0.5f, 0.5f);
        return result;
    }

    public bool isDebugPlayer()
    {
        return name.EndsWith("B1");
    }

    /// <summary>
    /// The controlled role is the main player on the positive-z side.
    /// </summary>
    public bool isControlledRole()
    {
        bool isMain = this.getPlayerRole() == PlayerRole.MainPlayer;
        return this.getWhichPartGround() > 0 && isMain;
    }

    public void disableCamFollowAtNext()
    {
        this.disableNextCamFollow = true;
    }

    public bool allowCameraFollow()
    {
        // Each call consumes the flag, so disableCamFollowAtNext blocks exactly one follow.
        bool result = this.isControlledRole() && !this.disableNextCamFollow;
        this.disableNextCamFollow = false;
        return result;
    }

    public Quaternion getTeamFaceTo()
    {
        return Team.getFaceTo(this.getWhichPartGround());
    }

    public Player getFriendPlayer()
    {
        return this.team.getFriendPlayer(this);
    }

    private void roleChanged()
    {
        // Called on every role change, so the shadow follows the controlled role.
        if (this.isControlledRole())
        {
            this.shadow.active = true;
        }
        else
        {
            this.shadow.active = false;
        }
    }
}
