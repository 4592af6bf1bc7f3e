/*
 * Ends an enemy's life: a per-frame check in Start decides when the enemy should go, then either
 * removes it at once or plays a death sequence first. Both routes lower
 * GameData.Instance.liveEnemyCount, drop the current wave's reward for this enemy's position,
 * spawn a hit effect and return the object to the enemy pool. The death sequence can also add a
 * camera zoom for a last boss, release the player's target arrow, play a death sound and wait for
 * the Die animation to finish. Shared state is read from the GameData singleton (turnState,
 * playerActive, attackSequencer, liveEnemyCount).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TurnState = GameData.TurnState;
using Shield.InGame.Character;
using Shield.InGame.Effect;
using Shield.InGame.Item;

/////-------------------------------------------
/// <summary>
/// 몬스터가 죽는 시퀀스.
/// </summary>
/////-------------------------------------------

public class CharacterDie : EventIO
{
    /// <summary>
    /// Compared with enemyCharacter.Destroyer: the full death sequence outside the player turn
    /// starts only when Destroyer is this object.
    /// </summary>
    public GameObject Owner;
    private AnimationController anima;
    private Enemy_Character enemyCharacter;
    private  Shield.InGame.Effect.CameraZoom camera_effect;

    /// <summary>
    /// Caches the enemy and animation components that Start's polling loop and DieCoroutine read.
    /// </summary>
    void Awake()
    {
        //컴포넌트 셋팅
        enemyCharacter = GetComponent<Enemy_Character>();
        anima = gameObject.GetComponent<AnimationController>();
    }

    /// <summary>
    /// Set to true when DieCoroutine starts; nothing shown here sets it back to false.
    /// </summary>
    public bool isDying { get; private set; }

    /// <summary>
    /// Runs as a coroutine that checks the exit conditions once per frame, at the end of the frame,
    /// and stops after the first branch that fires.
    /// </summary>
    IEnumerator Start()
    {
        while (true)
        {
            // If the enemy component is gone, the loop ends with no removal, no count change and
            // no drop.
            if (gameObject == null || GetComponent<Enemy_Character>() == null)
            {
                break;
            }
            else
            {
                //적이 죽으면?
                if (enemyCharacter.Destroyer == null && GameData.Instance.turnState != TurnState.Player)
                {
                    // With no Destroyer outside the player turn, the enemy is removed at once,
                    // with no animation, zoom or target release.
                    DestroyCharacterObject();
                    break;
                }
                else
                {
                    // Waits until no player is acting, HP is at or below 0, no attacker is still
                    // registered and the destroyer is Owner.
                    if (!GameData.Instance.playerActive && enemyCharacter.CurrentHP <= 0 && enemyCharacter.Attacker.Count == 0 && enemyCharacter.Destroyer == Owner)
                    {
                        StartCoroutine(DieCoroutine());
                        break;
                    }
                    else
                    {
                        // During the player turn this path applies only to the last live enemy
                        // (liveEnemyCount == 1), once the attack sequencer's queue is empty and no
                        // player is acting.
                        if (GameData.Instance.turnState == TurnState.Player &&
                            enemyCharacter.CurrentHP <= 0 &&
                            !GameData.Instance.attackSequencer.isAttacking &&
                            !GameData.Instance.playerActive &&
                            GameData.Instance.liveEnemyCount == 1 &&
                            enemyCharacter.Attacker.Count == 0)
                        {
                            StartCoroutine(DieCoroutine());
                            break;
                        }
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    IEnumerator DieCoroutine()
    {
        // The zoom is added only when a boss is the single entry left in enemyData; it targets
        // size 30 and follows this transform.
        if (GameData.Instance.enemyData.Count == 1 && enemyCharacter.Boss)
        {
            camera_effect = GameData.Instance.MainCamera_Object.AddComponent<CameraZoom>();
            camera_effect.targetSize = 30;
            camera_effect.CharacterDieSetUp(gameObject.transform);
            camera_effect.current_state = CameraZoom.Camera_state.Zoom_in_CharacterDie;
        }
        //붙인거 떼어줌.
        //이렇게 해야 다시 부를 수 있음.
        transform.parent = gameObject.transform.root.parent;

        // If the player is currently targeting this enemy, the target and its arrow are released
        // before the animation plays.
        var listener = Object.FindObjectOfType<EventListener>();
        if (listener.currentTargetEnemy == gameObject)
        {
            listener.ReleaseTargetAndDestroyArrow();
        }

        isDying = true;
        if (enemyCharacter.Boss || enemyCharacter.BigSize)
        {
            // Bosses and big enemies get their death sound here; normal enemies get theirs in
            // DestroyAndDropItem.
            GameData.Instance.soundManager.EventPlay(GameData.Instance.soundManager.bossEnemyDieClip);
        }

        anima.ChangeState(AnimationController.AnimationState.Die);

        //애니메이션이 끝날때까지 기다린다.
        yield return null;
        // One frame passes after ChangeState before isPlaying is polled, then the loop waits frame
        // by frame until the animation stops.
        while (anima.isPlaying())
        {
            yield return new WaitForEndOfFrame();
        }

        // Zooms back out only if this instance added a zoom above.
        if (camera_effect != null)
        {
            camera_effect.current_state = CameraZoom.Camera_state.Zoom_out_CharacterDie;
        }
        // Each route lowers the count exactly once before the shared cleanup.
        GameData.Instance.liveEnemyCount--;
        DestroyAndDropItem(enemyCharacter.Boss);
    }

    void DestroyCharacterObject()
    {
        GameData.Instance.liveEnemyCount--;
        DestroyAndDropItem(enemyCharacter.Boss);
    }



    /// <summary>
    /// Looks up the reward table by GameData.Instance.currentWave and then by this enemy's
    /// CharacterPositionValue; if the wave has no entry, nothing drops.
    /// </summary>
    void DestroyAndDropItem(bool boss)
    {
        Dictionary<int, RewardData> dropEpisodeGold;
        GameData.Instance.ItemDrop.dropEpisodeItemTable.TryGetValue(GameData.Instance.currentWave, out dropEpisodeGold);
        
        if (dropEpisodeGold != null)
        {
            RewardData temp1;
            dropEpisodeGold.TryGetValue(gameObject.GetComponent<Enemy_Character>().CharacterPositionValue, out temp1);
            // A reward whose type is null drops nothing.
            if (temp1.type != null)
            {
                ItemDropController ItemController = new ItemDropController();
                ItemController.startPosition = gameObject.transform.position;

                if (temp1.rewardType == CommonRewardType.Gold)
                {
                    // If amount is an integer, 250 gives 250 / 100 + 1 = 3 gold pieces, and any
                    // amount below 100 gives 1.
                    ItemController.DropGold(temp1, (temp1.amount / 100) + 1);
                }
                else
                {
                    //애니메이션 동그라미로 감싸서 수거되는 구슬의 개념이 잘못된듯한 의문을 가지게 만든듯함.
                    //일단 1개만 우선 드랍되게 수정함.(원래 드랍되야 하는 양을1로 나누어 같게 만듬)
                    ItemController.DropBox(temp1, 1, 1f);
                }
            }
        }

        // For the raid boss, its accumulated damage is copied into RaidData before the object goes
        // back to the pool.
        if (gameObject == RaidData.Instance.raidbossObject)
        {
            RaidData.Instance.totalDamage = gameObject.GetComponent<Enemy_Character>().totalDamage;
        }

        // Big and boss effects spawn 25 units above the enemy; normal ones spawn 20 units above.
        if (enemyCharacter.Boss || enemyCharacter.BigSize)
        {
            GameObject temp = Instantiate(ObjectLoader.Load("effect/NermyB/NermyB_B", false), transform.position + new Vector3(0, 25, 0), Quaternion.identity) as GameObject;
        }
        else
        {
            GameObject temp_ = Instantiate(ObjectLoader.Load("effect/NermyB/NermyB_N", false), transform.position + new Vector3(0, 20, 0), Quaternion.identity) as GameObject;
            SoundManager.Instance.SoundEffectPlay(GameData.Instance.soundManager.enemyDieClip);
        }
        // Hands the GameObject back to the pool under its character name.
        GameData.Instance.enemyCharacterObjectPool.CharacterEnd(gameObject.GetComponent<Enemy_Character>().characterName, gameObject);
        // Removes only this component; the GameObject stays with the pool.
        DestroyImmediate(this);
    }
}
