/*
 * Prepares the spa face on the character transform it receives. It takes the first skinned mesh
 * whose first shared material has _DetailTex3, registers it as the spa target, and builds a new
 * paint kit on it that becomes the controller's main kit. It then paints pimples and six full-face
 * treatment layers. Retain keeps the command alive until Release at the end of
 * InitSpaPaintTexture. SpaCleanMainPaintCommand later uses the same layer and mask mapping to
 * erase each layer.
 */
using UnityEngine;

public class GameSpaSetupCommand : strange.extensions.command.impl.Command
{
	[Inject]
	public Transform makeupTargetTran { get; set; }
	
	[Inject]
	public GameData gameData { get; set; }

	[Inject]
	public TallenorMakeupPaintKit makeupPaintKit { get; set; }
	
	[Inject]
	public GameMakeupController makeupController { get; set; }
	
	public override void Execute()
	{
		Retain();
		
		// Precondition: one of the character's skinned meshes must carry _DetailTex3 on its first
		// shared material, otherwise lDetailObj stays null.
		GameObject lDetailObj = null;
		SkinnedMeshRenderer[] lFaceSMRs = makeupTargetTran.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer lSMR in lFaceSMRs)
		{
			if (lSMR.sharedMaterials[0].HasProperty("_DetailTex3"))
			{
				lDetailObj = lSMR.gameObject;
				break;
			}
		}

		makeupController.SetSpaTarget(lDetailObj.transform, "_DetailTex1");
		// Replaces the injected kit with one bound to the face mesh; SpaCleanMainPaintCommand
		// later reads it back as mMainMakeupKit.
		makeupPaintKit = new TallenorMakeupPaintKit(lDetailObj, null);
		makeupPaintKit.IsEraseMode = false;
		makeupController.mMainMakeupKit = makeupPaintKit;
		
		InitSpaPaintTexture();
	}

	private void InitSpaPaintTexture()
	{
		// Pimples are painted first, then the six treatment layers.
		PaintPimples();
		PaintSpaTexture(MakeupStepType.FacePainting);
		PaintSpaTexture(MakeupStepType.EyeShadow);
		PaintSpaTexture(MakeupStepType.Cheek);
		PaintSpaTexture(MakeupStepType.LipStick);
		PaintSpaTexture(MakeupStepType.EyeLine);
		PaintSpaTexture(MakeupStepType.EyeBrow);
		Release();
	}

	private void PaintPimples()
	{
		// 青春痘
		string lPathBrush = "brush/pimple_001";
		// Pimples are stamped on layer 1 under step LipGloss, and swab marks go on layer 101 at
		// the same gameData.mRandPimplePos points. An empty position array paints neither.
		Texture2D lBrush = Resources.Load(lPathBrush, typeof(Texture)) as Texture2D;
		
		makeupPaintKit.CurrentStepType = MakeupStepType.LipGloss;
		makeupPaintKit.SetCurrentCanvasLayer(1);
		makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(lBrush);
		makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(lBrush);
		makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(lBrush, TallenorMakeupPattern.FillMode.BrushArea);
		makeupPaintKit.CurrentBrush.Size = 32f;
		
		for (int i = 0; i < gameData.mRandPimplePos.Length; i++)
		{
			// PaintEnd after each Paint makes every pimple its own stroke.
			makeupPaintKit.Paint(gameData.mRandPimplePos[i]);
			makeupPaintKit.PaintEnd();
		}
		
		// 青春痘擠壓	
		lPathBrush = "brush/pimple_002";
		lBrush = Resources.Load(lPathBrush, typeof(Texture)) as Texture2D;
		
		makeupPaintKit.CurrentStepType = MakeupStepType.PimpleSwab;
		makeupPaintKit.SetCurrentCanvasLayer(101);
		makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(lBrush);
		makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(lBrush);
		makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(lBrush, TallenorMakeupPattern.FillMode.BrushArea);
		makeupPaintKit.CurrentBrush.Size = 32f;
		
		for (int i = 0; i < gameData.mRandPimplePos.Length; i++)
		{
			makeupPaintKit.Paint(gameData.mRandPimplePos[i]);
			makeupPaintKit.PaintEnd();
		}
	}
	
	private void PaintSpaTexture(MakeupStepType pTargetType)
	{
		// Step types serve only as layer slots: FacePainting→7, EyeShadow→3, Cheek→2, LipStick→4,
		// EyeLine→5, EyeBrow→6, each with its own mask texture.
		Texture2D lBrush = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
		Texture2D lMask = null;
		TallenorMakeupPattern.FillMode lFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
		
		switch (pTargetType)
		{
		case MakeupStepType.FacePainting: // 清潔面 Layer 7，目前只在 Eyelash 上用去掉眼周圍的，會乾淨些
			makeupPaintKit.CurrentStepType = MakeupStepType.FacePainting;
			makeupPaintKit.SetCurrentCanvasLayer(7);
			lMask = Resources.Load("brush/cleanser_002", typeof(Texture)) as Texture2D;
			break;
		case MakeupStepType.EyeShadow: // 面膜 Layer 3
			makeupPaintKit.CurrentStepType = MakeupStepType.EyeShadow;
			makeupPaintKit.SetCurrentCanvasLayer(3);
			lMask = Resources.Load("brush/mask_004", typeof(Texture)) as Texture2D;
			break;
		case MakeupStepType.Cheek: // 鼻貼
			makeupPaintKit.CurrentStepType = MakeupStepType.Cheek;
			makeupPaintKit.SetCurrentCanvasLayer(2);
			lMask = Resources.Load("brush/noseStrip_001", typeof(Texture)) as Texture2D;
			break;
		case MakeupStepType.LipStick: // 蒸臉
			makeupPaintKit.CurrentStepType = MakeupStepType.LipStick;
			makeupPaintKit.SetCurrentCanvasLayer(4);
			lMask = Resources.Load("brush/steam_001", typeof(Texture)) as Texture2D;
			break;
		case MakeupStepType.EyeLine: //眼袋
			makeupPaintKit.CurrentStepType = MakeupStepType.EyeLine;
			makeupPaintKit.SetCurrentCanvasLayer(5);
			lMask = Resources.Load("brush/pouch_001", typeof(Texture)) as Texture2D;
			break;
		case MakeupStepType.EyeBrow: // 遮瑕
			makeupPaintKit.CurrentStepType = MakeupStepType.EyeBrow;
			makeupPaintKit.SetCurrentCanvasLayer(6);
			lMask = Resources.Load("brush/concealer", typeof(Texture)) as Texture2D;
			break;
		}
		
		makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(lBrush);
		makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(lMask);
		makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(lMask, lFillMode);
		
		// A single stamp at (0.5, 0.5) with a brush twice the screen width; on a 1080-pixel-wide
		// screen the size is 2160.
		makeupPaintKit.CurrentBrush.Size = Screen.width * 2f;
		makeupPaintKit.Paint(new Vector2(0.5f, 0.5f));
		makeupPaintKit.PaintEnd();
	}
}
