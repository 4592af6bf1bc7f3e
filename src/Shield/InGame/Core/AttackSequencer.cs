/*
 * Runs player attacks one queued position at a time through a coroutine hosted on CoroutineHelper,
 * since this plain class cannot run coroutines itself. Each pass waits while isCoroutineWait is
 * set, then dequeues a position. It puts that player's controller into Attack and sets
 * playerActive, then waits until playerActive is cleared. If the attack was the last in its chain,
 * the pass turns off the chain viewer. Each pass ends by starting the next, and dequeued positions
 * collect in lastChain until cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shield.InGame.Character;
using UnityEngine;

namespace Shield.InGame.Core
{
    public class AttackSequencer
    {
        /// <summary>
        /// Callback invoked once for each recorded position when lastChain is cleared.
        /// </summary>
        public delegate void PreLastChainClear(int position);

        /// <summary>
        /// 체인 맥스 카운트 기능 구현 전까지 공격만 하도록
        /// </summary>
        private Queue<int> chains;
        private Queue<int> chain;
        public List<int> lastChain { get; private set; }

        private int chainNum;
        private EventListener Status;

        /// <summary>
        /// Starts true, so the first coroutine pass holds at its wait loop until the flag is
        /// cleared.
        /// </summary>
        private bool isCoroutineWait = true;

        public AttackSequencer()
        {
            chainNum = 0;
            chains = new Queue<int>();
            chain = new Queue<int>();
            lastChain = new List<int>();
            // The EventListener is looked up here and again in Initialize after a scene change.
            Status = UnityEngine.Object.FindObjectOfType<EventListener>();

            CoroutineHelper.Instance.StartCoroutine(AttackSequencerCoroutine());
        }

        /// <summary>
        /// use when Encyclopaedia &lt; Map Scene
        /// </summary>
        public void Initialize()
        {
            // Resets the queues and counter without starting another coroutine; the one from the
            // constructor keeps running.
            chainNum = 0;
            chains.Clear();
            chain.Clear();
            lastChain.Clear();
            Status = UnityEngine.Object.FindObjectOfType<EventListener>();
        }

        IEnumerator AttackSequencerCoroutine()
        {
            while (isCoroutineWait)
            {
                yield return new WaitForEndOfFrame();
            }

            // This local shadows the queue field of the same name.
            int? chain = ChainDequeue();
            bool lastChainOne = false;

            if (chain.HasValue)
            {
                var controller = GameData.Instance.player[chain.Value].GetComponent<Player_Controller>();

                // With multiple chains, the attack is last when the head of chains matches the
                // controller's chainCnt. Otherwise it is last when this dequeue emptied the queue:
                // with one position queued, isAttacking becomes false and lastChainOne is true.
                lastChainOne = isMultiChains
                    ? (chains.Peek() == controller.chainCnt) //chains.Peek()는 목적지 포지션 (정한 이벤트 타겟 적 포지션)
                    : !isAttacking;

                controller.lastChainOne = lastChainOne;
                controller.characterState = Character_Controller.Character_state.Attack;
                GameData.Instance.playerActive = true;
            }

            // With the queue empty, the next pass goes back to waiting on the flag.
            if (!isAttacking)
            {
                isCoroutineWait = true;
            }

            while (GameData.Instance.playerActive)
            {
                yield return new WaitForEndOfFrame();
            }

            if (lastChainOne)
            {
                // The callback ignores the position, so the chain viewer is turned off once per
                // recorded entry before the list is cleared.
                ClearLastChain(position => { GameData.Instance.chainViewer.TurnOffChain(); });
            }

            // A new coroutine is started for each pass.
            CoroutineHelper.Instance.StartCoroutine(AttackSequencerCoroutine());
        }

        #region 체인 큐

        public int ChainEnqueue(int position, bool useSkill)
        {
            // Returns the running count, which is 1 on the first call after construction or
            // Initialize.
            chainNum++;

            return chainNum;
        }

        public int? ChainDequeue()
        {
            // Null means there is nothing to attack, and the coroutine skips to waiting.
            if (chain.Count == 0)
            {
                return null;
            }

            var element = chain.Dequeue();
            // Dequeued positions are kept until ClearLastChain runs.
            lastChain.Add(element);

            return element;
        }

        #endregion

        #region 턴전환 및 체인발동가능 체크 기능

        public bool isMultiChains => chains.Count > 0;

        public bool isAttacking => chain.Count > 0;

        #endregion

        private void ClearLastChain(PreLastChainClear callback)
        {
            foreach (var last in lastChain)
            {
                callback.Invoke(last);
            }

            lastChain.Clear();
        }
    }
}
