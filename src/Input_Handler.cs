/*****************************************************************
 * Input Handler.
 * web 플랫폼을 제외하고 터치와 마우스 클릭을 통일함.
 * 
 * 
 * 사용법
 * 
 * 참조하지 않는 class에 대해서는 using .. 코드를 추가해 
 * 
 * Input_Handler.Instance.KeyDown() 이나.KeyUp() 형태로 사용함.
 * 
*****************************************************************/

using UnityEngine;

public class Input_Handler {

	private static Input_Handler instance;
	
	public static Input_Handler Instance
	{
		get
		{
			// Created lazily on first access; one instance is shared by all callers.
			if (instance == null) {
				instance = new Input_Handler();
			}
			return instance;
		}
	}
	
           // 터치했을대 터치한 위치
	public Vector3 current_postion = Vector3.zero;

	// 터치를 누르는 시점을 감지하는 함수
	public bool KeyDown()
	{
		bool bKeyDown = false;
		
		int nTouch_Count = Input.touchCount;
		// No touch returns false and keeps the last position.
		if (nTouch_Count == 0)
			return false;
		
		// Only the first finger is read; further touches are ignored.
		Touch touch = Input.GetTouch(0);

		// 한번 터치하면
		if (touch.phase == TouchPhase.Began)
		{
			current_postion = touch.position;
			bKeyDown = true;
		}

		return bKeyDown;	
		
	}
	
	// 터치를 때는 시점을 구하는 함수
	public bool KeyUp()
	{
		bool bKeyDown = false;

		int nTouch_Count = Input.touchCount;
		if (nTouch_Count == 0)
			return false;

		Touch touch = Input.GetTouch(0);	

		// 터치 끝
		if (touch.phase == TouchPhase.Ended)
		{
			current_postion = touch.position;
			bKeyDown = true;
		}
		
		return bKeyDown;	
	}

    /// <summary>
    /// 터치를 유지하고 있는지 판단하는 함수
    /// </summary>
    /// <returns></returns>
    public bool KeyMove()
    {
        bool bKeyMove = false;

        int nTouch_Count = Input.touchCount;
        if (nTouch_Count == 0)
            return false;
        
        Touch touch = Input.GetTouch(0);


        // 터치 진행중.
        if (touch.phase == TouchPhase.Moved)
        {
            current_postion = touch.position;
            bKeyMove = true;
        }


        return bKeyMove;
    }
}
