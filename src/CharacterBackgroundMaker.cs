using UnityEngine;

public static class CharacterBackgroundMaker
{
	public enum Type
	{
		Full,
		Face,
	}

	/// <summary>
	/// Adds a child sprite behind the illustration. The caller owns it and must destroy it when
	/// replacing it.
	/// </summary>
	public static UI2DSprite MakeCardBackground(CharacterInventoryItem characterInfo, UI2DSprite characterImage, Type type)
	{
		GameObject			newObject		= NGUITools.AddChild(characterImage.gameObject);															// NGUI에서 제공해주는 AddChild로 카드 이미지 하부로 이미지 추가(GameObject)
		UI2DSprite			result			= newObject.AddComponent<UI2DSprite>();																		// 카드에서 사용할 이미지라서 UISprite가 아닌 Sprite 기반으로 추가

		// The table lookup is keyed by templateId. A missing row would throw further down.
		CharacterData		characterdata	= TableManager.Instance.GetDataByKey<CharacterData>(characterInfo.templateId);								// 캐릭터 인벤토리(불러온 값은 Runtime중에 변경 사항이 있어서 돌파별로 텍스쳐를 따로 지정해줘야 Game Restart 없이 유지 가능) 내역으로 캐릭터 Table에서 정보 가져옴
		string				imageKey		= GetSpriteBackImage(characterInfo.limitBreakCount, characterdata);											// 배경 이미지의 경로 반환

		switch(type)
		{
		case Type.Full:
			// Example: an SR card loads "Image/Illustration/background/SR/SR", and a UR card loads
			// ".../{characterImage}_UR/UR".
			result.sprite2D							= ObjectLoader.Load(imageKey + "/" + characterdata.rank.ToString(), true) as Sprite;			// 지정한 경로에서 등급에 따라 이미지 불러오기
			newObject.name							= "IllustBackground";																		// 카드가 변경되면 해당 이미지 NGUI 하이러키 뷰에서 구분하기 쉽게 이름을 바꿔줌
			break;
			
		case Type.Face:
			result.sprite2D							= ObjectLoader.Load(imageKey + "/IconBack", true) as Sprite;									// 지정한 경로에서 Face 이미지 불러오기
			newObject.name							= "FaceBackground";																			// 카드가 변경되면 해당 이미지 NGUI 하이러키 뷰에서 구분하기 쉽게 이름을 바꿔줌
			break;
		}

		result.width								= characterImage.width;																		// 캐릭터 이미지의 상세 설정(크기, 색상)과 동일하게 이미지 배경을 만들기 위한 설정
		result.height								= characterImage.height;
		result.color								= characterImage.color;
		// One depth below the illustration keeps it behind, even before the owner sets the band
		// depths.
		result.depth								= characterImage.depth - 1;																	// 캐릭터 이미지보다 무조건 뒤에 위치해야 하므로 depth는 -1 처리

		return result;																																// UI2DSprite를 결과 값으로 내보냄
	}

	public static UI2DSprite MakeCardForeground(CharacterInventoryItem characterInfo, UI2DSprite characterImage, Type type)
	{
		GameObject			newObject		= NGUITools.AddChild(characterImage.gameObject);															// NGUI에서 제공해주는 AddChild로 카드 이미지 하부로 이미지 추가(GameObject)
		UI2DSprite			result			= newObject.AddComponent<UI2DSprite>();																		// 카드에서 사용할 이미지라서 UISprite가 아닌 Sprite 기반으로 추가

		CharacterData		characterdata	= TableManager.Instance.GetDataByKey<CharacterData>(characterInfo.templateId);								// 캐릭터 인벤토리(불러온 값은 Runtime중에 변경 사항이 있어서 돌파별로 텍스쳐를 따로 지정해줘야 Game Restart 없이 유지 가능) 내역으로 캐릭터 Table에서 정보 가져옴
		string				imageKey		= GetSpriteForeImage(characterInfo.limitBreakCount, characterdata);											// 전면 이미지의 경로 반환

		if(characterdata.rank == CharacterData.CardRank.UR)
		{
			// Example: a UR card loads ".../{characterImage}_Full/{characterImage}_Full", and an
			// SSR card loads ".../SSR_Full/SSR_Full".
			result.sprite2D							= ObjectLoader.Load(imageKey + "/" + characterdata.characterImage.ToString() + "_Full", true) as Sprite;						// 지정한 경로에서 캐릭터 이미지 이름에 따라 이미지 불러오기
		}
		else
		{
			result.sprite2D							= ObjectLoader.Load(imageKey + "/" + characterdata.rank.ToString() + "_Full", true) as Sprite;			// 지정한 경로에서 등급에 따라 이미지 불러오기
		}
		newObject.name							= "IllustForeground";																		// 카드가 변경되면 해당 이미지 NGUI 하이러키 뷰에서 구분하기 쉽게 이름을 바꿔줌
		result.width								= characterImage.width;																		// 캐릭터 이미지의 상세 설정(크기, 색상)과 동일하게 이미지 전면을 만들기 위한 설정
		result.height								= characterImage.height;
		result.color								= characterImage.color;
		result.depth								= characterImage.depth + 1;																	// 캐릭터 이미지보다 무조건 앞에 위치해야 하므로 depth는 +1 처리

		return result;																																// UI2DSprite를 결과 값으로 내보냄
	}

	/// <summary>
	/// Reuses an existing sprite in place, without adding a child or changing its size or depth.
	/// </summary>
	public static void ChangeCardBackground(CharacterInventoryItem characterInfo, UI2DSprite backImage, Type type)							// AddChild 함수를 거치지 않고 기존 배경 이미지를 변경
	{
		CharacterData		characterdata	= TableManager.Instance.GetDataByKey<CharacterData>(characterInfo.templateId);
		string				imageKey		= GetSpriteBackImage(characterInfo.limitBreakCount, characterdata);
		
		switch(type)
		{
		case Type.Full:
			backImage.sprite2D							= ObjectLoader.Load(imageKey + "/" + characterdata.rank.ToString(), true) as Sprite;
			backImage.gameObject.name					= "IllustBackground";											
			break;
			
		case Type.Face:
			backImage.sprite2D							= ObjectLoader.Load(imageKey + "/IconBack", true) as Sprite;		
			backImage.gameObject.name					= "FaceBackground";												
			break;
		}
	}

	/// <summary>
	/// limitBreakCount is not read, so the path depends only on rank and, for UR, on
	/// characterImage.
	/// </summary>
	private static string GetSpriteBackImage(int limitBreakCount, CharacterData characterdata)													// 이미지 경로 반환
	{
		System.Text.StringBuilder	imageBuilder	= new System.Text.StringBuilder();															// 여러 문자열을 합칠 때 유리한 StringBuilder

		imageBuilder.Append("Image/Illustration/background/");																					// 경로 추가

		if(characterdata.rank == CharacterData.CardRank.UR)
		{
			imageBuilder.Append( characterdata.characterImage.ToString());
			imageBuilder.Append("_UR");
		}
		else
		{
			imageBuilder.Append(characterdata.rank.ToString());																					// Character Table에서 가져온 등급을 토대로 이름 추가
		}

		return imageBuilder.ToString();																											// 문자열 반환
	}

	private static string GetSpriteForeImage(int limitBreakCount, CharacterData characterdata)													// 이미지 경로 반환
	{
		System.Text.StringBuilder	imageBuilder	= new System.Text.StringBuilder();															// 여러 문자열을 합칠 때 유리한 StringBuilder
		
		imageBuilder.Append("Image/Illustration/background/");																					// 경로 추가

		if(characterdata.rank == CharacterData.CardRank.UR)
		{
			imageBuilder.Append( characterdata.characterImage.ToString());
			imageBuilder.Append("_Full");
		}
		else
		{
			imageBuilder.Append(characterdata.rank.ToString());																					// Character Table에서 가져온 등급을 토대로 이름 추가
			imageBuilder.Append("_Full");
		}
		return imageBuilder.ToString();																											// 문자열 반환
	}
}
