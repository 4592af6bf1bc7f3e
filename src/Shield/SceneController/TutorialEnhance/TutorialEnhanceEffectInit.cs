/*
 * Places the card being enhanced and each enhancing material at fixed world positions when it is
 * constructed. It also attaches an EnhanceGetChildInfo component that records which object holds
 * each material's visible parts. After that, callers can step a material's UI widget depths up or
 * down by 50 until EnhanceGetChildInfo.CompareUIWidgetDepth reports it in front of or behind the
 * target card. Materials are fetched by their index in the constructor's array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shield.SceneController.TutorialEnhance {
	public class TutorialEnhanceEffectInit {

		/// <summary>
		/// Added to every widget depth in each loop pass that pulls a material in front of the
		/// target card; backDepthValue is the matching step that pushes it behind.
		/// </summary>
		const int foreDepthValue = 50;
		const int backDepthValue = -50;

		// 強化される側のカードオブジェクト
		GameObject enhanceTargetCardFrame;
		// 強化する側のオブジェクト
		GameObject[] enhanceMaterials;
		// 強化する側のマテリアルオブジェクトに付与されたUIWidgetプロパティのリスト
		List<UIWidget> enhanceMaterialsStandard;

		// 強化する側の個数
		public int enhanceMaterialsCount;
		/// <summary>
		/// Horizontal span from the start position to the middle position: with the defaults, 0.8 -
		/// (-0.8) = 1.6.
		/// </summary>
		public float materialsHalfDistance;

		private Vector3 cardFrameWorldPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		public Vector3 materialsStartWorldPosition = new Vector3( -0.8f, 0.0f, 0.0f );
		public Vector3 materialsMiddleWorldPosition = new Vector3(0.8f, 0.0f, 0.0f );
		
		// 初期化メソッド
		public TutorialEnhanceEffectInit( GameObject cardFrame, GameObject[] materials ) {
			// GameObject型情報の初期化
			enhanceTargetCardFrame = cardFrame;
			enhanceMaterials = materials;

			// 数
			enhanceMaterialsCount = materials.Length;

			// Field initializers have already run, so this uses the default positions; changing
			// either public vector later does not update this value.
			materialsHalfDistance = materialsMiddleWorldPosition.x - materialsStartWorldPosition.x;

			// 強化オブジェクトの位置を調整
			SetPositionEnhanceObjects();
		}

		// 基準位置にオブジェクトを配置
		private void SetPositionEnhanceObjects() {
			enhanceTargetCardFrame.transform.position = cardFrameWorldPosition;
			enhanceTargetCardFrame.AddComponent<EnhanceGetChildInfo>();
			foreach( GameObject enhanceMaterial in enhanceMaterials ) {
				enhanceMaterial.transform.position = materialsStartWorldPosition;
				// マテリアルオブジェクトに子オブジェクトがついているオブジェクトならスタートオブジェクトに子オブジェクトをＳＥＴ
				if( enhanceMaterial.GetComponent<BaseElement>() != null ) {
					EnhanceGetChildInfo tempObject = enhanceMaterial.AddComponent<EnhanceGetChildInfo>();
					tempObject.MaterialObject = enhanceMaterial.GetComponent<BaseElement>().frameMaker.gameObject;	
				}
				else if( enhanceMaterial.GetComponent<MainCardFrame>() != null ) {
					EnhanceGetChildInfo tempObject = enhanceMaterial.AddComponent<EnhanceGetChildInfo>();
					tempObject.MaterialObject = enhanceMaterial.transform.FindChild("Item").gameObject;
				}
				else {
					// Moving the parent and zeroing the local offset places the material at the
					// start position through its parent.
					enhanceMaterial.transform.parent.gameObject.transform.position = materialsStartWorldPosition;
					enhanceMaterial.transform.localPosition = Vector3.zero;
					EnhanceGetChildInfo tempObject = enhanceMaterial.transform.parent.gameObject.AddComponent<EnhanceGetChildInfo>();
					tempObject.MaterialObject = enhanceMaterial;
				}
			}
		}

		// 深度を変更するメソッド
		public void DepthAdjustment( UIWidget[] uiWidgets, int changeValue ) {
			foreach( UIWidget uiWidget in uiWidgets ) {
				uiWidget.depth += changeValue;
			}
		}

		/// <summary>
		/// Each pass raises this material's widget depths by 50, e.g. 10 becomes 60, until
		/// CompareUIWidgetDepth reports ForwardTarget; it returns at once if the material is
		/// already forward. The material passed in must itself carry EnhanceGetChildInfo.
		/// </summary>
		public void TargetCardForwardDepth( GameObject material ) {
			while( true ) {
				DepthCompareObject depthState = material.GetComponent<EnhanceGetChildInfo>().CompareUIWidgetDepth();
				if( depthState.currentDepthState == DepthCompareObject.MaterialDepthState.ForwardTarget ) {
					break;
				} else {
					DepthAdjustment( material.GetComponent<EnhanceGetChildInfo>().uiWidgets, foreDepthValue );
				}
			}
		}

		/// <summary>
		/// Mirror of TargetCardForwardDepth: each pass lowers the depths by 50 until
		/// CompareUIWidgetDepth reports BackTarget.
		/// </summary>
		public void TargetCardBackDepth( GameObject material ) {
			while( true ) {
				DepthCompareObject depthState = material.GetComponent<EnhanceGetChildInfo>().CompareUIWidgetDepth();
				if( depthState.currentDepthState == DepthCompareObject.MaterialDepthState.BackTarget ) {
					break;
				} else {
					DepthAdjustment( material.GetComponent<EnhanceGetChildInfo>().uiWidgets, backDepthValue );
				}
			}
		}

		// 再生中の素材のgetter
		public GameObject getMaterials( int number ) {
			// number indexes the array given to the constructor; an index outside it throws
			// IndexOutOfRangeException.
			return enhanceMaterials[ number ];
		}
	}
}
