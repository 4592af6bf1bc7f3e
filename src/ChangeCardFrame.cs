using UnityEngine;

/// <summary>
/// Sets the six frame pieces and the attribute ball background to sprites picked by card rank, and
/// stacks them by a per-card depth band.
/// </summary>
public class ChangeCardFrame : MonoBehaviour
{
	[SerializeField] private UISprite Left;											// 이미지 왼쪽 부분
	[SerializeField] private UISprite Right;										// 이미지 오른쪽 부분
	[SerializeField] private UISprite Top;											// 이미지 윗 부분
	[SerializeField] private UISprite Bottom;										// 이미지 아래쪽 부분
	[SerializeField] private UISprite BallBg;										// 속성, 타입 아이콘 배경
	[SerializeField] private UISprite TopRight;										// 이미지 오른쪽 위쪽 장식
	[SerializeField] private UISprite BottomLeft;									// 이미지 왼쪽 아래쪽 장식
	public UISprite InFrameShadow;													// 이미지 뒤에 있는 그림자

	/// <summary>
	/// Any rank outside N to UR, including None for empty slots, falls to the default branch and
	/// gets the N frame.
	/// </summary>
	public void ChangeFrame(CharacterData.CardRank rank)
	{
		switch(rank)
		{
		case CharacterData.CardRank.N:
			Left.spriteName		= "n_left";											// 프레임 이미지 왼쪽부분 변경
			Right.spriteName	= "n_right";										// 프레임 이미지 오른쪽부분 변경
			Top.spriteName		= "n_up";											// 프레임 이미지 윗부분 변경
			Bottom.spriteName	= "n_down";											// 프레임 이미지 아랫부분 변경
			TopRight.spriteName		= "frame_3";									// 프레임 꾸미기 윗부분 변경
			BottomLeft.spriteName	= "frame_3";									// 프레임 꾸미기 아랫부분 변경
			BallBg.spriteName	= "n_01";											// 프레임 속성 배경 변경
			break;
		case CharacterData.CardRank.R:
			Left.spriteName		= "r_left";											// 프레임 이미지 왼쪽부분 변경
			Right.spriteName	= "r_right";										// 프레임 이미지 오른쪽부분 변경
			Top.spriteName		= "r_up";											// 프레임 이미지 윗부분 변경
			Bottom.spriteName	= "r_down";											// 프레임 이미지 아랫부분 변경
			TopRight.spriteName		= "frame_3";									// 프레임 꾸미기 윗부분 변경
			BottomLeft.spriteName	= "frame_3";									// 프레임 꾸미기 아랫부분 변경
			BallBg.spriteName	= "r_01";											// 프레임 속성 배경 변경
			break;
		case CharacterData.CardRank.SR:
			Left.spriteName		= "sr_left";										// 프레임 이미지 왼쪽부분 변경
			Right.spriteName	= "sr_right";										// 프레임 이미지 오른쪽부분 변경
			Top.spriteName		= "sr_up";											// 프레임 이미지 윗부분 변경
			Bottom.spriteName	= "sr_down";										// 프레임 이미지 아랫부분 변경
			TopRight.spriteName		= "frame_3";									// 프레임 꾸미기 윗부분 변경
			BottomLeft.spriteName	= "frame_3";									// 프레임 꾸미기 아랫부분 변경
			BallBg.spriteName	= "sr_01";											// 프레임 속성 배경 변경
			break;
		case CharacterData.CardRank.SSR:
			Left.spriteName		= "ssr_left";										// 프레임 이미지 왼쪽부분 변경
			Right.spriteName	= "ssr_right";										// 프레임 이미지 오른쪽부분 변경
			Top.spriteName		= "ssr_up";											// 프레임 이미지 윗부분 변경
			Bottom.spriteName	= "ssr_down";										// 프레임 이미지 아랫부분 변경
			// Only SSR and UR use different corner sprites top and bottom; the lower ranks share
			// frame_3 on both corners.
			TopRight.spriteName		= "frame_ssr";									// 프레임 꾸미기 윗부분 변경
			BottomLeft.spriteName	= "frame_ssr1";									// 프레임 꾸미기 아랫부분 변경
			BallBg.spriteName	= "ssr_01";											// 프레임 속성 배경 변경
			break;
		case CharacterData.CardRank.UR:
			Left.spriteName		= "ur_left";										// 프레임 이미지 왼쪽부분 변경
			Right.spriteName	= "ur_right";										// 프레임 이미지 오른쪽부분 변경
			Top.spriteName		= "ur_up";											// 프레임 이미지 윗부분 변경
			Bottom.spriteName	= "ur_down";										// 프레임 이미지 아랫부분 변경
			TopRight.spriteName		= "frame_ur";									// 프레임 꾸미기 윗부분 변경
			BottomLeft.spriteName	= "frame_ur1";									// 프레임 꾸미기 아랫부분 변경
			BallBg.spriteName	= "ur_01";											// 프레임 속성 배경 변경
			break;
		default:
			Left.spriteName		= "n_left";											// 프레임 이미지 왼쪽부분 변경
			Right.spriteName	= "n_right";										// 프레임 이미지 오른쪽부분 변경
			Top.spriteName		= "n_up";											// 프레임 이미지 윗부분 변경
			Bottom.spriteName	= "n_down";											// 프레임 이미지 아랫부분 변경
			TopRight.spriteName		= "frame_3";									// 프레임 꾸미기 윗부분 변경
			BottomLeft.spriteName	= "frame_3";									// 프레임 꾸미기 아랫부분 변경
			BallBg.spriteName	= "n_01";											// 프레임 속성 배경 변경
			break;
		}
	}

	/// <summary>
	/// Each card owns a band of ten depths starting at order * 10, so order 2 uses 20 to 29 and
	/// never overlaps order 1 or 3.
	/// </summary>
	public void ChangeFrameDepth(int order)
	{
		int depth = order * 10;														// Main 컨테이너와 Target 컨테이너 간의 depth 값의 큰 차이를 만들기 위한 변수

		if(InFrameShadow)															// 이미지 뒤에 있는 그림자의 depth를 변경
		{
			// Offset 6 matches the card illustration's own depth, so the shadow and the image
			// share a layer inside the band.
			InFrameShadow.depth = depth + 6;
		}

		// The four frame edges sit at +7, in front of the illustration (+6) and the background art
		// (+5); they are used without a null check, so they must be assigned.
		Left.depth 	= depth + 7;													// 프레임 이미지 왼쪽 부분의 depth를 변경
		Right.depth = depth + 7;													// 프레임 이미지 오른쪽 부분의 depth를 변경
		Top.depth	= depth + 7;													// 프레임 이미지 윗 부분의 depth를 변경
		Bottom.depth= depth + 7;													// 프레임 이미지 아랫 부분의 depth를 변경

		if(TopRight)																// 카드들의 프레임 꾸미기 중 오른쪽 윗부분의 depth를 변경
		{
			// Corner pieces and the ball background sit at +8, one step above the frame edges they
			// overlap.
			TopRight.depth = depth + 8;
		}

		if(BottomLeft)																// 카드들의 프레임 꾸미기 중 왼쪽 아랫부분의 depth를 변경
		{
			BottomLeft.depth = depth + 8;
		}

		if(BallBg)																	// 카드들의 프레임 속성 배경의 depth를 변경
		{
			BallBg.depth = depth + 8;
		}
	}
}
