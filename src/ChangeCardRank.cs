using UnityEngine;

/// <summary>
/// Draws the rank badge, rank frame and limit-break marks for a card or accessory, using the same
/// ten-depth band per card as the frame.
/// </summary>
public class ChangeCardRank : MonoBehaviour
{
	[SerializeField] private UISprite RankBG;										// 등급 배경
	[SerializeField] private UISprite Rank;											// 등급 표시
	[SerializeField] private UISprite RankFrame;
	[SerializeField] private UISprite[] Break;										// 돌파(SSR)
	[SerializeField] private UISprite[] BreakCover;									// 돌파 배경(UR)

	/// <summary>
	/// Both Rank and RankBG must be assigned, otherwise nothing changes. Ranks outside N to UR keep
	/// scale one and position (122, -333), and the sprite names stay as they were.
	/// </summary>
	public void InitRank(CharacterData.CardRank rank)
	{
		Vector3 rankScale = Vector3.one;											// 등급 이미지 Scale 값을 위한 벡터(기본 값은 Vector3.one)
		Vector3 rankPosition = new Vector3(122f, -333f, 0f);						// 등급 이미지 Position 값을 위한 벡터(기본 값은 (122,-333,0))

		if(Rank == null || RankBG == null)											// null 체크
			return;

		switch(rank)
		{
		case CharacterData.CardRank.N:
			rankScale = new Vector3(1.5f, 1.5f, 1);									// Vector3.one 기본 값 보다 0.5씩 높은 값
			rankPosition = new Vector3(150f, -333f, 0f);							// x 값을 150으로 건너 뜀(기본 값 122보다 28만큼 더 오른쪽에 위치해야 함)
			break;
		case CharacterData.CardRank.R:
			rankScale = new Vector3(1.5f, 1.5f, 1);									// Vector3.one 기본 값 보다 0.5씩 높은 값
			rankPosition = new Vector3(150f, -333f, 0f);							// x 값을 150으로 건너 뜀(기본 값 122보다 28만큼 더 오른쪽에 위치해야 함)
			break;
		case CharacterData.CardRank.SR:
			rankScale = new Vector3(1.4f, 1.4f, 1);									// Vector3.one 기본 값 보다 0.4씩 높은 값
			break;
		case CharacterData.CardRank.SSR:
			rankScale = new Vector3(1.5f, 1.5f, 1);									// Vector3.one 기본 값 보다 0.5씩 높은 값
			break;
		case CharacterData.CardRank.UR:
			rankScale = new Vector3(1.4f, 1.4f, 1);									// Vector3.one 기본 값 보다 0.4씩 높은 값
			break;
		}

		switch(rank)																// 등급 이미지를 카드 등급에 따라 변경
		{
		case CharacterData.CardRank.N:
			Rank.spriteName 	= "n";												// 등급 이미지 변경
			RankBG.spriteName	= "n_grade";										// 등급 배경 이미지 변경
			break;
		case CharacterData.CardRank.R:
			Rank.spriteName 	= "r";												// 등급 이미지 변경
			RankBG.spriteName	= "r_grade";										// 등급 배경 이미지 변경
			break;
		case CharacterData.CardRank.SR:
			Rank.spriteName 	= "sr";												// 등급 이미지 변경
			RankBG.spriteName	= "sr_grade";										// 등급 배경 이미지 변경
			break;
		case CharacterData.CardRank.SSR:
			Rank.spriteName 	= "ssr";											// 등급 이미지 변경
			RankBG.spriteName	= "ssr_grade";										// 등급 배경 이미지 변경
			break;
		case CharacterData.CardRank.UR:
			Rank.spriteName 	= "ur";												// 등급 이미지 변경
			RankBG.spriteName	= "ur_grade";										// 등급 배경 이미지 변경
			break;
		}

		// Order matters: the sprite is resized and made pixel perfect first, and only then scaled,
		// because MakePixelPerfect resets the scale.
		DimensionsTool.MakeDimensionsOnHeight(Rank);

		Rank.MakePixelPerfect();													// 위에서 NGUI에서 기본으로 제공해주는 MakePixelPerfect 함수를 이용하여 이미지를 원래 크기로 사용할 수 있게 변경

		Rank.transform.localScale	= rankScale;									// 위에서 지정한 Scale 값으로 이미지 크기 변경
		Rank.transform.localPosition= rankPosition;									// 위에서 지정한 Position 값으로 이미지 위치 변경
	}

	/// <summary>
	/// Shows one cover per slot below the rank's enum value minus one and tints every cover by
	/// rank. SR and N keep white.
	/// </summary>
	public void InitBreakCover(CharacterData.CardRank rank)
	{
		if(BreakCover == null || BreakCover.Length == 0)							// null 체크
			return;

		Color breakCoverColor = Color.white;										// UR 돌파 이미지의 색상 값을 변경하기 위한 색상 변수(기본 값은 Color.white)

		if(rank == CharacterData.CardRank.R)										// Color 변수를 각 등급 별로 사용하기 위해 필요한 값 입력
		{
			breakCoverColor = new Color(1.0f, 112f / 255f, 60f / 255f);
		}
		else if(rank == CharacterData.CardRank.SSR)									// Color 변수를 각 등급 별로 사용하기 위해 필요한 값 입력
		{
			breakCoverColor = new Color(1.0f, 223f / 255f, 60f / 255f);
		}
		else if(rank == CharacterData.CardRank.UR)									// Color 변수를 각 등급 별로 사용하기 위해 필요한 값 입력
		{
			breakCoverColor = new Color(1.0f, 236f / 255f, 186f / 255f);
		}

		for(int i = 0; i < BreakCover.Length; i++)
		{
			// Slot i is shown only when i + 1 < (int)rank, so a higher enum value shows more
			// covers; the result depends on the order of CardRank's values.
			BreakCover[i].gameObject.SetActive(i + 1 < (int)rank);					// 카드의 등급 중 배열 index 보다 큰 값일 경우에만 보이게 active 설정

			BreakCover[i].GetComponent<UISprite>().color = breakCoverColor;			// 위에서 각 등급 별로 지정해 놓은 색상 값으로 변경
		}
	}

	public void InitBreak(int count)
	{
		if(Break == null || Break.Length == 0)										// null 체크
			return;

		for(int i = 0; i < Break.Length; i++)
		{
			// Shows the first count marks. A count of zero or less hides all of them, and a count
			// above the array length shows all of them.
			Break[i].gameObject.SetActive(i < count);								// 카드의 돌파 수 중 배열 index 보다 큰 값일 경우에만 보이게 active 설정
		}
	}

	/// <summary>
	/// Depths go from +8 for the badge background to +10 for the break marks. Cover and badge share
	/// +9, so the drawing order between them is left to NGUI.
	/// </summary>
	public void ChangeTypeDepth(int order)
	{
		int depth = order * 10;														// Main 컨테이너와 Target 컨테이너 간의 depth 값의 큰 차이를 만들기 위한 변수

		if(RankBG)																	// 등급의 배경 이미지의 depth를 변경
		{
			RankBG.depth = depth + 8;
		}

		if(Rank)																	// 등급 이미지의 depth를 변경
		{
			Rank.depth = depth + 9;
		}

		if(BreakCover != null)														// BreakCover 이미지 배열의 각 데이터 depth를 변경
		{
			for(int i = 0; i < BreakCover.Length; i++)
			{
				BreakCover[i].depth = depth + 9;
			}
		}

		if(Break != null)															// Break 이미지 배열의 각 데이터 depth를 변경
		{
			for(int i = 0; i < Break.Length; i++)
			{
				Break[i].depth = depth + 10;
			}
		}
	}

	/// <summary>
	/// Ranks outside N to UR keep the previous frame sprite but are still resized.
	/// </summary>
	public void InitFrame(CharacterData.CardRank rank)								// 등급 Frame 이미지를 카드 등급에 따라 변경
	{
		if(RankFrame == null)														// null 체크
			return;

		switch(rank)																// 등급 Frame 이미지를 카드 등급에 따라 변경
		{
		case CharacterData.CardRank.N:
			RankFrame.spriteName 	= "grade_n";
			break;
		case CharacterData.CardRank.R:
			RankFrame.spriteName 	= "grade_r";
			break;
		case CharacterData.CardRank.SR:
			RankFrame.spriteName 	= "grade_sr";
			break;
		case CharacterData.CardRank.SSR:
			RankFrame.spriteName 	= "grade_ssr";
			break;
		case CharacterData.CardRank.UR:
			RankFrame.spriteName 	= "grade_ur";
			break;
		}

		DimensionsTool.MakeDimensionsOnHeight(RankFrame);
	}

	public void InitAccessoryFrame(CharacterData.CardRank rank)						// 등급 Frame 이미지를 악세사리 등급에 따라 변경
	{
		if(RankFrame == null)														// null 체크
			return;

		switch(rank)																// 등급 Frame 이미지를 악세사리 등급에 따라 변경
		{
		case CharacterData.CardRank.N:
			RankFrame.spriteName 	= "acc_n";
			break;
		case CharacterData.CardRank.R:
			RankFrame.spriteName 	= "acc_r";
			break;
		case CharacterData.CardRank.SR:
			RankFrame.spriteName 	= "acc_sr";
			break;
		case CharacterData.CardRank.SSR:
			RankFrame.spriteName 	= "acc_ssr";
			break;
		case CharacterData.CardRank.UR:
			RankFrame.spriteName 	= "acc_ur";
			break;
		}

		DimensionsTool.MakeDimensionsOnHeight(RankFrame);
	}

	public void InitRankImage(CharacterData.CardRank rank)
	{
		if(Rank == null)															// null 체크
			return;

		switch(rank)																// 등급 이미지를 카드 등급에 따라 변경
		{
		case CharacterData.CardRank.N:
			Rank.spriteName 	= "n";												// 등급 이미지 변경
			break;
		case CharacterData.CardRank.R:
			Rank.spriteName 	= "r";												// 등급 이미지 변경
			break;
		case CharacterData.CardRank.SR:
			Rank.spriteName 	= "sr";												// 등급 이미지 변경
			break;
		case CharacterData.CardRank.SSR:
			Rank.spriteName 	= "ssr";											// 등급 이미지 변경
			break;
		case CharacterData.CardRank.UR:
			Rank.spriteName 	= "ur";												// 등급 이미지 변경
			break;
		}

		DimensionsTool.MakeDimensionsOnHeight(Rank);
	}
}
