/*
 * Draws a reward icon. SetRewardItem picks the sprite from the reward type and master tables;
 * character, accessory and material rewards also set the attribute ball and rank frame. Currency
 * and potion rewards hide the ball and frame and use fixed image sizes. SetItemImageSize can then
 * scale the image to fit a box.
 */
using UnityEngine;
using Shield;

public class ItemTemplate : MonoBehaviour {
	#region exported to inspector
	[SerializeField]
	UI2DSprite itemImage;
	[SerializeField]
	CardBallInitializer itemBall;
	[SerializeField]
	UISprite rankFrame;
	#endregion
	
	public void SetRewardItem(RewardData reward) {
		// Defaults for reward types that don't supply their own values; only characters set the
		// type.
		Base_Character.CharacterProperties properties = Base_Character.CharacterProperties.Green;
		Base_Character.CharacterType type = Base_Character.CharacterType.Power;
		
		switch (reward.rewardType) {
		case CommonRewardType.Character:
			var characterData = TableManager.Instance.GetDataByKey<CharacterData>(reward.templateId);
			// Face icons are loaded from the character's image name with an F appended.
			itemImage.sprite2D = ObjectLoader.Load("Image/Illustration/FaceIcon/" + characterData.characterImage+"F") as Sprite;
			properties	  = characterData.characterProperties;
			type		  = characterData.characterType;
			break;
		case CommonRewardType.Accessory:
			itemImage.sprite2D = ObjectLoader.Load("Image/Accessory/" + reward.templateId) as Sprite;
			var accessoryData  = TableManager.Instance.GetDataByKey<AccessoryData>(reward.templateId);
			properties	   = accessoryData.accessoryProperties;
			// Accessories and materials show only the attribute on the ball, so the type sprite is
			// hidden.
			itemBall.typeSprite.enabled = false;
			break;
		case CommonRewardType.Item:
			itemImage.sprite2D = ObjectLoader.Load("Image/MaterialItem/" + reward.templateId) as Sprite;
			var itemData	   = TableManager.Instance.GetDataByKey<MaterialItemData>(reward.templateId);
			properties	   = itemData.materialProperties;
			itemBall.typeSprite.enabled = false;
			break;
		case CommonRewardType.FreeStone:
			itemImage.sprite2D = ObjectLoader.Load("Image/icon_freeStone") as Sprite;
			// Free aspect lets SetDimensions apply the exact size below instead of keeping the
			// sprite's ratio.
			itemImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			itemImage.SetDimensions(90, 108);
			itemBall.gameObject.SetActive(false);
			rankFrame.gameObject.SetActive(false);
			break;
		case CommonRewardType.GachaPoint:
			itemImage.sprite2D = ObjectLoader.Load("Image/icon_gachaPoint") as Sprite;
			itemImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			itemImage.SetDimensions(95, 90);
			itemBall.gameObject.SetActive(false);
			rankFrame.gameObject.SetActive(false);
			break;
		case CommonRewardType.Gold:
			itemImage.sprite2D = ObjectLoader.Load("Image/icon_gold") as Sprite;
			itemImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			itemImage.SetDimensions(132, 111);
			itemBall.gameObject.SetActive(false);
			rankFrame.gameObject.SetActive(false);
			break;
			
		case CommonRewardType.APPotion:
			string potionTexName = null;
			// Each potion size maps to its own texture, so MidPotion loads Image/APpotionMid.
			switch (reward.PotionSize) {
			case Shield.EnumSet.PotionType.SmallPotion:
				potionTexName = "APpotionSmall";
				break;
			case Shield.EnumSet.PotionType.MidPotion:
				potionTexName = "APpotionMid";
				break;
			case Shield.EnumSet.PotionType.LargePotion:
				potionTexName = "APpotionLarge";
				break;
			}
			itemImage.sprite2D = ObjectLoader.Load("Image/" + potionTexName) as Sprite;
			itemImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			itemImage.SetDimensions(158, 122);
			itemBall.gameObject.SetActive(false);
			rankFrame.gameObject.SetActive(false);
			break;
			
		case CommonRewardType.BPPotion:
			string potionTexName2 = null;
			// Mirrors the AP potion branch with BP texture names and the same size.
			switch (reward.PotionSize) {
			case Shield.EnumSet.PotionType.SmallPotion:
				potionTexName2 = "BPpotionSmall";
				break;
			case Shield.EnumSet.PotionType.MidPotion:
                potionTexName2 = "BPpotionMid";
				break;
			case Shield.EnumSet.PotionType.LargePotion:
                potionTexName2 = "BPpotionLarge";
                break;
			}
			itemImage.sprite2D = ObjectLoader.Load("Image/" + potionTexName2) as Sprite;
			itemImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			itemImage.SetDimensions(158, 122);
			itemBall.gameObject.SetActive(false);
			rankFrame.gameObject.SetActive(false);
			break;
		}
		// Runs for every reward type, including those whose ball and frame were just hidden. The
		// frame sprite is "grade_" plus the lowercased rank name, so a rank named A gives grade_a.
		itemBall.ChangePropertySprite(properties);
		itemBall.ChangeTypeSprite(type);
		rankFrame.spriteName = "grade_" + reward.rank.ToString().ToLower();
	}

	/// <summary>
	/// Fits the longer side to the box. A wider image gets the given width, and its height is
	/// derived by DimensionsTool; otherwise the given height is used. A 200x100 image with
	/// (173,130) ends up 173 wide.
	/// </summary>
	public void SetItemImageSize(int width,int height){
		if(itemImage == null){
			return;
		}
		if(itemImage.width > itemImage.height){
			itemImage.width = width;
			DimensionsTool.MakeDimensionsOnWidth(itemImage);
		}else{
			itemImage.height = height;
			DimensionsTool.MakeDimensionsOnHeight(itemImage);
		}
	}
	
}
