/*
 * Builds one makeup step for the injected category and hands it to the makeup controller. Each
 * case loads brush and canvas-mask textures from Resources, uses the injected texture as the
 * pattern with CanvasArea fill, and sends the step to the setter for that category's group. The
 * brush size is then routed to the matching update method. Categories differ only in brush size,
 * layer id, canvas-mask path and which controller methods receive the data. A category with no
 * case sends nothing and sets no brush size.
 */
using strange.extensions.command.impl;

public class GameMakeupSetupCommand : Command
{

	[Inject]
	public AssetCategoryType targetCategoryType { get; set; }

	[Inject]
	public UnityEngine.Texture2D targetTexture { get; set; }
	[Inject]
	public GameMakeupController makeupController { get; set; }


	/// <summary>
	/// Written inside the switch and read after it; updateBrushSize starts false, so it is true
	/// only when a case matched.
	/// </summary>
	float brushSize;
	UnityEngine.Texture2D brushTexture;
	bool updateBrushSize;
	public override void Execute()
	{
		MakeupStepData tStepData = new MakeupStepData();
		switch (targetCategoryType)
		{
			case AssetCategoryType.Makeup_Lipstick:
				updateBrushSize = true;
				// The typed load is cast with "as", so the brush is null if the loaded asset is
				// not a Texture2D.
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				brushSize = 50;
				tStepData.stepType = MakeupStepType.LipStick;
				// Layer ids per category: lipstick and lipgloss 1, cheek and painting 2, eye
				// shadow 3, eyeline 4, eyelash 7.
				tStepData.layerId = 1;
				tStepData.brushMask = brushTexture;
				tStepData.eraseMask = brushTexture;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/lipstick_mask") as UnityEngine.Texture2D;
				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupData(tStepData);
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				updateBrushSize = true;
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				brushSize = 50;
				tStepData.stepType = MakeupStepType.LipGloss;
				tStepData.layerId = 1;
				tStepData.brushMask = brushTexture;
				tStepData.eraseMask = brushTexture;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/lipstick_mask") as UnityEngine.Texture2D;

				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupData(tStepData);
				break;
			case AssetCategoryType.Makeup_Cheek:
				updateBrushSize = true;
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				// Cheek, eyelash and painting use size 100, lips use 50, and eyeline and eye
				// shadow use 65.
				brushSize = 100;
				tStepData.stepType = MakeupStepType.Cheek;
				tStepData.layerId = 2;
				tStepData.brushMask = brushTexture;
				tStepData.eraseMask = brushTexture;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/cheek_mask") as UnityEngine.Texture2D;

				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupData(tStepData);
				break;
			case AssetCategoryType.Makeup_Eyeline:
				updateBrushSize = true;
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				brushSize = 65;
				tStepData.stepType = MakeupStepType.EyeLine;
				tStepData.layerId = 4;
				tStepData.brushMask = brushTexture;
				tStepData.eraseMask = brushTexture;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/eyeline_mask") as UnityEngine.Texture2D;

				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				// Eyeline data goes to the eye-shadow setter, not SetMakeupData, so it shares that
				// setter with the eye-shadow step.
				makeupController.SetMakeupEyeShadowData(tStepData);
				break;
			case AssetCategoryType.Makeup_EyeShadow:
				updateBrushSize = true;
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				brushSize = 65;
				tStepData.stepType = MakeupStepType.EyeShadow;
				tStepData.layerId = 3;
				// Brush and erase masks are loaded with separate untyped calls here rather than
				// reusing brushTexture.
				tStepData.brushMask = UnityEngine.Resources.Load("brush/brush") as UnityEngine.Texture2D;
				tStepData.eraseMask = UnityEngine.Resources.Load("brush/brush") as UnityEngine.Texture2D;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/eyeshadow_mask") as UnityEngine.Texture2D;

				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupEyeShadowData(tStepData);
				break;
			case AssetCategoryType.Makeup_Eyelash:
				updateBrushSize = true;
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				brushSize = 100;
				tStepData.stepType = MakeupStepType.Eyelash;
				tStepData.layerId = 7;
				tStepData.brushMask = UnityEngine.Resources.Load("brush/brush") as UnityEngine.Texture2D;
				tStepData.eraseMask = UnityEngine.Resources.Load("brush/brush") as UnityEngine.Texture2D;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/eyelash_mask") as UnityEngine.Texture2D;
				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				// Eyelash and painting each have their own setter, unlike the lip and cheek steps
				// that share SetMakeupData.
				makeupController.SetMakeupEyeLashData(tStepData);
				break;
			case AssetCategoryType.Makeup_Painting:
				updateBrushSize = true;
				brushTexture = UnityEngine.Resources.Load("brush/brush", typeof(UnityEngine.Texture)) as UnityEngine.Texture2D;
				brushSize = 100;
				tStepData.stepType = MakeupStepType.painting;
				tStepData.layerId = 2;
				tStepData.brushMask = UnityEngine.Resources.Load("brush/brush") as UnityEngine.Texture2D;
				tStepData.eraseMask = UnityEngine.Resources.Load("brush/brush") as UnityEngine.Texture2D;
				tStepData.canvasMask = UnityEngine.Resources.Load("brush/painting_mask") as UnityEngine.Texture2D;
				tStepData.patternMask = targetTexture;
				tStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupPaintingData(tStepData);
				break;
		}

		// Lipstick, lipgloss and cheek go to UpdateBrushSize, eyelash and painting to their own
		// methods, and eye shadow and eyeline fall through to UpdateEyeShadowBrushSize. Example:
		// Makeup_Eyeline with size 65 fails the first test, is neither eyelash nor painting, so
		// UpdateEyeShadowBrushSize(65) runs.
		if (updateBrushSize == true)
		{
			if (targetCategoryType != AssetCategoryType.Makeup_EyeShadow && targetCategoryType != AssetCategoryType.Makeup_Eyeline && targetCategoryType != AssetCategoryType.Makeup_Eyelash && targetCategoryType != AssetCategoryType.Makeup_Painting)
			{
				makeupController.UpdateBrushSize(brushSize);
			}
			else if (targetCategoryType == AssetCategoryType.Makeup_Eyelash)
				makeupController.UpdateEyeLashBrushSize(brushSize);
			else if (targetCategoryType == AssetCategoryType.Makeup_Painting)
				makeupController.UpdatePaintingBrushSize(brushSize);
			else
				makeupController.UpdateEyeShadowBrushSize(brushSize);
		}
	}
}
