/*
 * Abstract base for a mover that advances one object each frame. It holds the object, its start,
 * target and current positions, a step scale, the total distance, a timer and an optional end
 * callback, and the base Move does nothing and returns false.
 */
using UnityEngine;

namespace Shield
{
    namespace InGame
    {
        namespace Character
        {
            //캐릭터 무빙 섹션 캐릭터가 가지는 코디네이터
            public abstract class BaseMove
            {
                public delegate void MoveEndCall();

                public GameObject movingObject;
                public Vector3 startPosition;
                public Vector3 targetPosition;
                public Vector3 currentPosition;
                public Vector3 moveScala;

                public float totalDistance;
                public float movingTimer;

                public MoveEndCall MoveEndCallMethod = null;

                public virtual bool Move()
                {
                    return false;
                }
            }
        }
    }
}
