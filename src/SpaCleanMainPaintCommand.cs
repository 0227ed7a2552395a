/*
 * Paints or erases one spa treatment layer on the main paint kit. It maps the category to the same
 * step type, layer and mask that GameSpaSetupCommand painted, then stamps the full face in the
 * mode given by isErase. Categories without a layer release at once.
 */
using UnityEngine;

public class SpaCleanMainPaintCommand : strange.extensions.command.impl.Command
{
	[Inject]
	public AssetCategoryType targetCategoryType { get; set; }

	[Inject]
	public GameMakeupController makeupController { get; set; }
	
	[Inject]
	public TallenorMakeupPaintKit makeupPaintKit { get; set; }
	
	[Inject]
	public bool isErase { get; set; }
	
	public override void Execute()
	{
		Retain();
		
		// Swaps the injected kit for the controller's main kit, the one set up by
		// GameSpaSetupCommand.
		makeupPaintKit = makeupController.mMainMakeupKit;
		InitMainPaintKitData();
	}

	private void InitMainPaintKitData()
	{
		Texture2D lBrush = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
		Texture2D lMask = null;
		TallenorMakeupPattern.FillMode lFillMode = TallenorMakeupPattern.FillMode.CanvasArea;

		switch (targetCategoryType)
		{
		case AssetCategoryType.Spa_Cleanser: // 清潔面 Layer 7，目前只在 Eyelash 上用去掉眼周圍的，會乾淨些
			makeupPaintKit.CurrentStepType = MakeupStepType.FacePainting;
			makeupPaintKit.SetCurrentCanvasLayer(7);
			lMask = Resources.Load("brush/cleanser_002", typeof(Texture)) as Texture2D;
			break;
		case AssetCategoryType.Spa_Mask: // 面膜 Layer 3
			makeupPaintKit.CurrentStepType = MakeupStepType.EyeShadow;
			makeupPaintKit.SetCurrentCanvasLayer(3);
			lMask = Resources.Load("brush/mask_004", typeof(Texture)) as Texture2D;
			break;
		case AssetCategoryType.Spa_Nosestrip: // 鼻貼
			makeupPaintKit.CurrentStepType = MakeupStepType.Cheek;
			makeupPaintKit.SetCurrentCanvasLayer(2);
			lMask = Resources.Load("brush/nosestrip_001", typeof(Texture)) as Texture2D;
			break;
		case AssetCategoryType.Spa_Steam: // 蒸臉
			Debug.Log("asdas");
			makeupPaintKit.CurrentStepType = MakeupStepType.LipStick;
			makeupPaintKit.SetCurrentCanvasLayer(4);
			lMask = Resources.Load("brush/steam_001", typeof(Texture)) as Texture2D;
			break;
		case AssetCategoryType.Spa_Pouch: //眼袋
			makeupPaintKit.CurrentStepType = MakeupStepType.EyeLine;
			makeupPaintKit.SetCurrentCanvasLayer(5);
			lMask = Resources.Load("brush/pouch_001", typeof(Texture)) as Texture2D;
			break;
		case AssetCategoryType.Spa_Concealer: // 遮瑕
			makeupPaintKit.CurrentStepType = MakeupStepType.EyeBrow;
			makeupPaintKit.SetCurrentCanvasLayer(6);
			lMask = Resources.Load("brush/concealer", typeof(Texture)) as Texture2D;
			break;
		case AssetCategoryType.Spa_Pimple: // 青春痘 Layer 1，擠壓 Layer 101
		case AssetCategoryType.Spa_PimpleSwab:
			// Clears the entire swab layer 101, then targets pimple layer 1 for the stamp below.
			makeupPaintKit.CurrentStepType = MakeupStepType.PimpleSwab;
			makeupPaintKit.SetCurrentCanvasLayer(101);
			makeupPaintKit.ResetCurrentLayer();
			makeupPaintKit.CurrentStepType = MakeupStepType.LipGloss;
			makeupPaintKit.SetCurrentCanvasLayer(1);
			break;
		default: // No treatment layer (perfume): nothing to paint or erase.
			Release();
			return;
		}

		// GameSpaSceneManager sends true, so finished treatments are erased. The mode is left set
		// on the shared kit afterwards.
		makeupPaintKit.IsEraseMode = isErase;
		makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(lBrush);
		makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(lMask);
		makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(lMask, lFillMode);
		
		// Uses the same brush size and centre as the setup stamp, so this one covers the same
		// area.
		makeupPaintKit.CurrentBrush.Size = Screen.width * 2f;
		makeupPaintKit.Paint(new Vector2(0.5f, 0.5f));
		makeupPaintKit.PaintEnd();
		
		Release();
	}
}
