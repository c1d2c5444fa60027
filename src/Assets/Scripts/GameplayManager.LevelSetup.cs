using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using System;

//Class that manages all the gameplay
public partial class GameplayManager : MonoBehaviour
{

	//Start is the first method called when the game is loaded
	void Start ()
	{
		//The game mode is taken from GlobalVariables which carries over data between scenes
		gameMode = GlobalVariables.gameMode;

		//The number of hidden objects is determined
		hiddenObjectsNumber = GetNumberOfHiddenObjects ();

		//The number of offered objects for searching is set depending on the game mode
		if (gameMode != 2 && gameMode != 3 && gameMode != 6) {
				// Modes 2 and 3 share the second setting, mode 6 uses the third, and every other
				// mode uses the first.
				numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching;
		} else if (gameMode == 2 || gameMode == 3) {
			numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching2;
		} else if (gameMode == 6) {
			numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching3;
		}

		//We take other variables from GlobalVariables
		hintCountDownTime = GlobalVariables.hintCountDownTime;
		timeAttackModeTime = GlobalVariables.timeAttackModeTime;
		basicPointsValue = GlobalVariables.basicPointsValue;
		maxBonusPointsMultiplier = GlobalVariables.maxBonusMultiplier;
		bonusTime = GlobalVariables.bonusTime;
		coinsCollected = 0;

		//We initialize values that will be used in other game modes
		isMovingZoomedImage = false;
		isZooming = false;
		isZoomedIn = false;

		//We get the holder object that holds all hidden objects based on the game mode
		if (gameMode != 6) {
			// Mode 6 keeps its parts on a UI canvas holder, and every other mode uses the scene
			// holder.
			hiddenObjectsHolder = GameObject.Find ("SceneHolder/ObjectsHolder");
		} else {
			hiddenObjectsHolder = GameObject.Find ("ScenePrefab/Canvas/GameplayPanel/ScenePartsHolder");
		}

		//If the camera aspect ratio is greater than 2:1, our camera orthographic size will need to be bigger to cover more width
		if(Camera.main.aspect > 2.0f){
			// With this orthographic size, CameraZoom's maximum must match for the modes that keep
			// zooming, and mode 7 also resizes its second camera.
			Camera.main.orthographicSize = 4.98f;
			if(gameMode != 7 && gameMode != 2 && gameMode != 3 && gameMode != 6){
				Camera.main.GetComponent<CameraZoom>().maxCameraSize = 4.98f;
			}else if(gameMode == 7){
				GameObject.Find("SecondCamera").GetComponent<Camera>().orthographicSize = 4.98f;
			}
		}

		//Based on the game mode, we destroy objects that we will not use
		switch(gameMode){
		case 0: 
			if(!GlobalVariables.tutorialCompletedRegular){
				// The tutorial is created only when the level has no story XML or its story is
				// already completed. That is the same test that destroys the story canvas, so the
				// tutorial and the story are never both set up here.
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					// SetParent keeps world values, so the offsets and scale are reset afterwards
					// to stretch the tutorial over its parent at unit scale.
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.textHOInterfacePrefab;
			LevelControler.Instance.textHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.textHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			// The parent is destroyed, so the whole mosaic panel branch goes with it.
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 1:
			if(!GlobalVariables.tutorialCompletedTimeAttack){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.textHOInterfacePrefab;
			LevelControler.Instance.textHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.textHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			// The cast applies before the division, so minutes are whole. For example, 150 gives 2
			// minutes and 30 seconds.
			LevelControler.Instance.timeAttackTimerHolder.minutes = (int)timeAttackModeTime/60;
			LevelControler.Instance.timeAttackTimerHolder.seconds = timeAttackModeTime % 60;
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			// Unlike the other removals, this one happens immediately, not at the end of the
			// frame.
			DestroyImmediate(LevelControler.Instance.timerHolder);
			break;
		case 2:
			if(!GlobalVariables.tutorialCompletedPictures){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.picturesHOInterfacePrefab;
			LevelControler.Instance.picturesHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.picturesHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 3:
			if(!GlobalVariables.tutorialCompletedSilhouettes){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.silhouettesHOInterfacePrefab;
			LevelControler.Instance.silhouettesHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.silhouettesHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 4:
			if(!GlobalVariables.tutorialCompletedAnagram){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.textHOInterfacePrefab;
			LevelControler.Instance.textHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.textHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 5:
			if(!GlobalVariables.tutorialCompletedFlashlight){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.textHOInterfacePrefab;
			LevelControler.Instance.textHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.textHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 6:
			if(!GlobalVariables.tutorialCompletedSceneParts){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			//We enable the interface for this game mode
			LevelControler.Instance.hiddenObjectInterfacePrefab = LevelControler.Instance.scenePartsHOInterfacePrefab;
			LevelControler.Instance.scenePartsHOHolder.SetActive(true);
			LevelControler.Instance.hiddenObjectsHolderInterface = LevelControler.Instance.scenePartsHOHolder.transform;

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			// The regular scene objects are removed because mode 6 plays only on generated scene
			// parts.
			Destroy(GameObject.Find("SceneHolder/ObjectsHolder").gameObject);
			Destroy(Camera.main.GetComponent<CameraZoom>());

			//We determine with what position and scale we will show scene parts
			float width = 0.272f;
			float height = 0.092f;

			//We create scene parts: they are images of parts of the scene (it is rendered with an additional camera on a rendertexture which
			//is make different images of scene which are used to create scene parts)
			//For each scene part, we set size and position of image of part of the scene which will be rendered on raw image
			for(int i = 0; i < hiddenObjectsNumber; i++){
				GameObject objectInstantiated = Instantiate(LevelControler.Instance.scenePartPrefab,Vector3.zero, Quaternion.identity);
				objectInstantiated.transform.parent = hiddenObjectsHolder.transform;
				objectInstantiated.transform.localScale = Vector3.one;
				objectInstantiated.transform.localPosition = Vector3.zero;
				// ObjectProperties is added to every part, and the mode 6 list built after the
				// switch depends on that.
				objectInstantiated.AddComponent<ObjectProperties>();
				objectInstantiated.GetComponent<ObjectProperties>().objectName = "Part" + (i+1).ToString();
				objectInstantiated.name ="Part" + (i+1).ToString();
				objectInstantiated.GetComponent<ObjectProperties>().objectPosition = Vector3.zero;
				// The range keeps the rect inside the texture horizontally, because positionX +
				// width never exceeds 1. For Y the top edge stays at most 1, and the bottom edge
				// never goes below one part height.
				float positionX = UnityEngine.Random.Range(0,1-width);
				float positionY = UnityEngine.Random.Range(height,1-height);
				// All parts share the one target texture of textureRenderCamera and differ only in
				// their uvRect.
				objectInstantiated.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textureRenderCamera.GetComponent<Camera>().targetTexture;
				objectInstantiated.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect = new Rect(positionX,positionY,width,height);
				// This maps the centre of the uvRect from 0..1 onto a 1080-unit square centred on
				// the holder, so each part sits where its image comes from. For example, positionX
				// 0.3 and width 0.272 give a centre of 0.436, so x = 1080 * 0.436 - 540 = -69.12.
				objectInstantiated.transform.localPosition = new Vector2(1080 * (positionX + width/2) - 540, 1080 * (positionY + height/2) - 540);
			}
			
			// The scale is 1 when the aspect is 1.778 and shrinks on wider screens. For example,
			// an aspect of 2.0 gives 0.889, which keeps the 1080-unit layout of parts in view.
			float scaleRatio = 1.778f/Camera.main.aspect;
			hiddenObjectsHolder.transform.localScale = new Vector3(scaleRatio,scaleRatio,1);

			//We destroy objects that we will not use
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 7:
			if(!GlobalVariables.tutorialCompletedFindTheDifference){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			
			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);

			//For Find the difference game mode, we take a rect of main camera and we make its width smaller by halving it
			Camera.main.rect = new Rect(new Vector2(0,0), new Vector2(0.5f,1.0f));
			Destroy(Camera.main.GetComponent<CameraZoom>());

			//We position both camera sides in the same random way on horizontal axis
			float cameraOffsetX = UnityEngine.Random.Range(0,halfScreenWidth/2);
			// An integer Random.Range excludes the upper bound, so this yields only 0 or 1.
			int randomSide = UnityEngine.Random.Range(0,2);
			if(randomSide == 0){
				Camera.main.transform.position = new Vector3(-cameraOffsetX,0,-10);
				findTheDifferenceCamera.transform.position = new Vector3(-cameraOffsetX,0,-10);
			}else{
				Camera.main.transform.position = new Vector3(cameraOffsetX,0,-10);
				findTheDifferenceCamera.transform.position = new Vector3(cameraOffsetX,0,-10);
			}

			//Because in this game mode bonus points in this game mode are determined differently, we execute code that needs to be executed
			LevelControler.Instance.bonusPointsTimeBar.enabled = false;
			LevelControler.Instance.bonusProgressHolder.SetActive(false);
			// From here on bonusPointsTimeBar points at the find-the-difference image. The old bar
			// has to be disabled before this swap, and the fill reset at the end of Start then
			// acts on the new image.
			LevelControler.Instance.bonusPointsTimeBar = LevelControler.Instance.findTheDifferenceBonusProgressImage;
			LevelControler.Instance.findTheDifferenceText.text = "0";
			// The counter is shown as found "0" over the required "/N", where N is
			// hiddenObjectsNumber.
			LevelControler.Instance.findTheDifferenceRequirementText.text = "/"+hiddenObjectsNumber.ToString();

			//We destroy objects that we will not use
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 8:
			if(!GlobalVariables.tutorialCompletedMosaicGame){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}
			
			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);

			//Because in this game mode bonus points in this game mode are determined differently, we execute code that needs to be executed
			LevelControler.Instance.bonusPointsTimeBar.enabled = false;
			LevelControler.Instance.bonusProgressHolder.SetActive(false);
			Destroy(Camera.main.GetComponent<CameraZoom>());
			// Destroy is deferred, so the objects under this holder still exist when they are
			// collected after the switch.
			Destroy(hiddenObjectsHolder);
			Destroy(cardGamePanelHolder);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 9:
			if(!GlobalVariables.tutorialCompletedMemoryGame){
				if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
					tutorialObject = Instantiate(tutorialPrefab).transform;
					tutorialObject.name = tutorialPrefab.name;
					tutorialObject.SetParent(menuManager.transform);
					RectTransform tutorialObjectRectTransform = tutorialObject.GetComponent<RectTransform>();
					tutorialObjectRectTransform.offsetMin = Vector2.zero;
					tutorialObjectRectTransform.offsetMax = Vector2.zero;
					tutorialObject.localScale = Vector3.one;
				}
			}

			//We destroy objects that we will not use
			Camera.main.GetComponent<Animator>().enabled = false;
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);

			//Because in this game mode bonus points in this game mode are determined differently, we execute code that needs to be executed
			LevelControler.Instance.bonusPointsTimeBar.enabled = false;
			LevelControler.Instance.bonusProgressHolder.SetActive(false);
			Destroy(Camera.main.GetComponent<CameraZoom>());
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(textureRenderCamera);
			if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
				Destroy(LevelControler.Instance.storyCanvas);
			}
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		case 10:
			// Mode 10 has no hint button and no pause button.
			LevelControler.Instance.hintButtonAnimator.gameObject.SetActive(false);
			Destroy(GameObject.Find("GameplayPanel/PauseButton"));

			//We destroy objects that we will not use
			Destroy(GameObject.Find("SceneHolder/ObjectsHolder").gameObject);
			Destroy(Camera.main.GetComponent<CameraZoom>());
			Destroy(flashLightHolder);
			Destroy(findTheDifferenceCamera);
			Destroy(LevelControler.Instance.findTheDifferenceFrameHolder);
			//Because in this game mode bonus points in this game mode are determined differently, we execute code that needs to be executed
			LevelControler.Instance.bonusPointsTimeBar.enabled = false;
			LevelControler.Instance.bonusProgressHolder.SetActive(false);

			//We destroy objects that we will not use
			Destroy(LevelControler.Instance.timerHolder);
			Destroy(LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
			Destroy(cardGamePanelHolder);
			Destroy(textureRenderCamera);
			Destroy(LevelControler.Instance.timeAttackTimerHolder.gameObject);
			break;
		}

		//Based on the game mode, we get the array with objects corresponding to entered game mode
		if(gameMode != 6){
			//With this line, we get all hidden objects
			listOfAllHiddenObjects = (ObjectProperties[])(FindObjectsOfType(typeof(ObjectProperties)));
		}else{
			//In this case, we get all objects corresponding to scene parts
			listOfAllHiddenObjects = new ObjectProperties[hiddenObjectsHolder.transform.childCount];
			for(int i = 0; i < hiddenObjectsHolder.transform.childCount; i++){
				listOfAllHiddenObjects[i] = hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>();
			}
		}

		//We create new lists to make lists of objects for gameplay and support (remaining hidden object)
		remainingHiddenObjectsList = new List<ObjectProperties>();
		currentHiddenObjects = new List<ObjectProperties>();

		ambientAndIdleSounds = new List<AudioSource>();

		//If there exists the holder of object of ambient audio sources, we make a list of audio sources, which will have looping sounds of ambient sounds
		if(GameObject.Find("AmbientSoundsHolder") != null){
			// Every child of AmbientSoundsHolder is expected to carry an AudioSource.
			GameObject ambientSoundsHolder = GameObject.Find("AmbientSoundsHolder");
			foreach(Transform ambientSource in ambientSoundsHolder.transform){
				ambientAndIdleSounds.Add(ambientSource.GetComponent<AudioSource>());
			}
		}
		//Also, if objects have idle looping sounds, we add them to list of audio sources with looping sounds
		for(int i = 0; i < listOfAllHiddenObjects.Length; i++){
			// Any object with an idle sound must have an AnimationHolder/AudioHolder child that
			// carries an AudioSource.
			if(listOfAllHiddenObjects[i].soundIdle != null){
				ambientAndIdleSounds.Add(listOfAllHiddenObjects[i].transform.Find("AnimationHolder/AudioHolder").GetComponent<AudioSource>());
			}
		}

		//We set default values of variables
		hintedObjectIndex = -1;

		//We clear lists just to be safe
		remainingHiddenObjectsList.Clear();
		// Both lists were created just above, so this clear leaves them empty as they already
		// were.
		currentHiddenObjects.Clear();

		//If game mode is not Time Attack, Mosaic, Memory or the mode without hidden objects, we execute the code
		if(GlobalVariables.gameMode != 1 && GlobalVariables.gameMode != 8 && GlobalVariables.gameMode != 9 && GlobalVariables.gameMode != 10){
			
			//We make a helper integer which counts the chosen objects
			int chosenObjectsCount = 0;

			//If we are in some other game mode (except for the mentioned ones), we get list of objects which are the same as the previous level
			//This needs to be done because otherwise, player would play the same level twice if he chooses the last one again
			if(gameMode != 7 && gameMode != 2 && gameMode != 3 && gameMode != 6){
				// When the same world and level are played again, the two object names saved last
				// time are put into the selection first. lastTwoObjects must contain a comma,
				// because index 1 of the split is read.
				if(GlobalVariables.lastPlayedWorld == GlobalVariables.selectedWorld && GlobalVariables.lastPlayedLevel == GlobalVariables.selectedLevel){
					if(GlobalVariables.lastTwoObjects != string.Empty){
						string[] lastTwoObjects = GlobalVariables.lastTwoObjects.Split(new char[] {','});
						for(int i = 0; i < listOfAllHiddenObjects.Length; i++){
							if(listOfAllHiddenObjects[i].objectName == lastTwoObjects[0] || listOfAllHiddenObjects[i].objectName == lastTwoObjects[1]){
								remainingHiddenObjectsList.Add(listOfAllHiddenObjects[i]);
								chosenObjectsCount++;
								if(chosenObjectsCount == 2){
									// This is cleared only when both saved objects were found, so
									// the new selection's first two names get saved below.
									GlobalVariables.lastTwoObjects = string.Empty;
									break;
								}
							}
						}
					}
				}else{
					// Stale names from another level are dropped, so they can never match here.
					GlobalVariables.lastTwoObjects = string.Empty;
				}
			}else{
				GlobalVariables.lastTwoObjects = string.Empty;
			}

			//We fill the rest of objects for list for gameplay (which has objects that will be found)
			if(gameMode != 7){
				if(gameMode != 2 && gameMode != 3){
					// This is rejection sampling: duplicates are redrawn. The source list must
					// hold at least hiddenObjectsNumber objects, or the loop never ends. The same
					// rule applies to the mode 2, 3 and 7 loops, each against its own filtered
					// list.
					while(chosenObjectsCount < hiddenObjectsNumber){
						int randObj = UnityEngine.Random.Range(0,listOfAllHiddenObjects.Length);
						if(!remainingHiddenObjectsList.Contains(listOfAllHiddenObjects[randObj])){
							remainingHiddenObjectsList.Add(listOfAllHiddenObjects[randObj]);
							chosenObjectsCount++;
						}
					}
				}else if(gameMode == 2){
					// Picture mode draws only objects that have a sprite to show in the interface.
					List<ObjectProperties> listOfObjectsToUse = new List<ObjectProperties>();
					for(int i = 0; i < listOfAllHiddenObjects.Length; i++){
						if(listOfAllHiddenObjects[i].objectSprite != null){
							listOfObjectsToUse.Add(listOfAllHiddenObjects[i]);
						}
					}

					while(chosenObjectsCount < hiddenObjectsNumber){
						int randObj = UnityEngine.Random.Range(0,listOfObjectsToUse.Count);
						if(!remainingHiddenObjectsList.Contains(listOfObjectsToUse[randObj])){
							remainingHiddenObjectsList.Add(listOfObjectsToUse[randObj]);
							chosenObjectsCount++;
						}
					}
				}else if(gameMode == 3){
					// Silhouette mode also requires isSilhouette.
					List<ObjectProperties> listOfObjectsToUse = new List<ObjectProperties>();
					for(int i = 0; i < listOfAllHiddenObjects.Length; i++){
						if(listOfAllHiddenObjects[i].objectSprite != null && listOfAllHiddenObjects[i].isSilhouette){
							listOfObjectsToUse.Add(listOfAllHiddenObjects[i]);
						}
					}
					
					while(chosenObjectsCount < hiddenObjectsNumber){
						int randObj = UnityEngine.Random.Range(0,listOfObjectsToUse.Count);
						if(!remainingHiddenObjectsList.Contains(listOfObjectsToUse[randObj])){
							remainingHiddenObjectsList.Add(listOfObjectsToUse[randObj]);
							chosenObjectsCount++;
						}
					}
				}
			}else{
				// Find the difference draws only objects that lie inside the visible half view,
				// with a margin.
				List<ObjectProperties> listOfObjectsToUse = new List<ObjectProperties>();
				for(int i = 0; i < listOfAllHiddenObjects.Length; i++){
					Vector3 objectPosition = listOfAllHiddenObjects[i].transform.position;
					// Only objects within halfScreenWidth/2 - 0.3 of the main camera's x are
					// eligible. If halfScreenWidth is 8, that means within 3.7 units. This relies
					// on the camera having already been moved above, so that block must stay
					// before this one.
					if(Mathf.Abs(objectPosition.x - Camera.main.transform.position.x) <= halfScreenWidth/2 - 0.3f){
						listOfObjectsToUse.Add(listOfAllHiddenObjects[i]);
					}
				}
				
				while(chosenObjectsCount < hiddenObjectsNumber){
					int randObj = UnityEngine.Random.Range(0,listOfObjectsToUse.Count);
					if(!remainingHiddenObjectsList.Contains(listOfObjectsToUse[randObj])){
						remainingHiddenObjectsList.Add(listOfObjectsToUse[randObj]);
						chosenObjectsCount++;
					}
				}
			}

			// The shuffle happens before the two names are saved, so the saved pair is random.
			ShuffleListElements(remainingHiddenObjectsList);

			//We make the list of objects for the next level, so they couldn't be played in the next level
			GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
			GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;
			if(GlobalVariables.lastTwoObjects == string.Empty){
				// The first two entries of the shuffled selection are saved as "NameA,NameB", so
				// hiddenObjectsNumber must be at least 2 in these modes. If only one saved name
				// was matched above, lastTwoObjects is still non-empty and is not overwritten.
				GlobalVariables.lastTwoObjects = remainingHiddenObjectsList[0].objectName + "," + remainingHiddenObjectsList[1].objectName;
			}

			chosenObjectsCount = 0;
			if(gameMode != 7){
				// The loop stops at numberOfOfferedObjectsForSearching or at hiddenObjectsNumber,
				// whichever comes first. Picked objects are removed from
				// remainingHiddenObjectsList, so that list keeps only the objects not yet offered.
				while(chosenObjectsCount < numberOfOfferedObjectsForSearching){ //This is going to run until all objects are instantiated in bottom holder
					int randObj = UnityEngine.Random.Range(0,remainingHiddenObjectsList.Count);
					GameObject objectInstantiated = Instantiate(LevelControler.Instance.hiddenObjectInterfacePrefab,Vector3.zero, LevelControler.Instance.hiddenObjectInterfacePrefab.transform.rotation);
					objectInstantiated.transform.SetParent(LevelControler.Instance.hiddenObjectsHolderInterface);
					objectInstantiated.transform.localScale = Vector3.one;

					//We enable collider of hidden object so it could be clicked
					if(gameMode != 6){
						// Only objects moved into currentHiddenObjects get their collider enabled
						// here.
						remainingHiddenObjectsList[randObj].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
					}else{
						remainingHiddenObjectsList[randObj].transform.FindChild("AnimationHolder/RawImageHolder/ScenePartImage").GetComponent<Collider2D>().enabled = true;
					}
					currentHiddenObjects.Add(remainingHiddenObjectsList[randObj]);
					remainingHiddenObjectsList.RemoveAt(randObj);

					switch(gameMode){
					case 0: 
						// Count-1 is always the object added just above.
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectText.text = currentHiddenObjects[currentHiddenObjects.Count-1].translation; //This is text while playing standard game
						break;
					case 1: 
						objectInstantiated.GetComponent<HiddenObjectInterface>().imagesGameplayHolder.SetActive(false);
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectText.text = currentHiddenObjects[currentHiddenObjects.Count-1].translation; //This is text while playing time attack game
						break;
					case 2: 
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = currentHiddenObjects[currentHiddenObjects.Count-1].objectSprite; //We are getting sprite from ObjectProperty and placing in hiddenObjectImage
						// Mode 2 uses a height of 70 only when both sprite sides are under 70, and
						// 150 otherwise.
						if(currentHiddenObjects[currentHiddenObjects.Count-1].objectSprite.textureRect.height < 70f && currentHiddenObjects[currentHiddenObjects.Count-1].objectSprite.textureRect.width < 70f) //If our sprite is less than 70 in both dimensions, we are resizing it
							objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x,70f);
						else //If not, we are just making it 150 in height
							objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x,150f);
						break;
					case 3: 
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = currentHiddenObjects[currentHiddenObjects.Count-1].objectSprite; //We are getting sprite from ObjectProperty and placing in hiddenObjectImage
						// The black tint turns the sprite into a silhouette.
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.color = Color.black; //We need to make image color black because sprites are creater for use in silhouettes games
						// Mode 3 uses a different test: a height of 70 needs a height under 70 and
						// a width over 70.
						if(currentHiddenObjects[currentHiddenObjects.Count-1].objectSprite.textureRect.height < 70f && currentHiddenObjects[currentHiddenObjects.Count-1].objectSprite.textureRect.width > 70f) //If our sprite is less than 70 in height and more than 70 width, we are resizing it
							objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x,70f);
						else //If not, we are just making it 150 in height
							objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x,150f);
						break;
					case 4: 
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectText.text = currentHiddenObjects[currentHiddenObjects.Count-1].anagram; //We are getting anagram from ObjectProperty
						break;
					case 5: 
						objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectText.text = currentHiddenObjects[currentHiddenObjects.Count-1].translation;//We are getting text from translation
						break;
					case 6:
						//We destroy image component on RawImage so RawImage could be instantiated
						GameObject rawImage = objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.gameObject;
						// The Image is removed immediately, not at the end of the frame, so it is
						// gone before the RawImage is set up below in this same call.
						if(rawImage.GetComponent<Image>() != null){
							DestroyImmediate(rawImage.GetComponent<Image>());
						}
						//We make a copy of the part which has been instantiated on the scene so it could be instantiated as well
						rawImage.GetComponent<RawImage>().texture = currentHiddenObjects[currentHiddenObjects.Count-1].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().texture;
						rawImage.GetComponent<RawImage>().uvRect = currentHiddenObjects[currentHiddenObjects.Count-1].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect;
						objectInstantiated.GetComponent<HiddenObjectInterface>().SetRawImage(rawImage.GetComponent<RawImage>());
						break;
					}
					chosenObjectsCount++;
					if(chosenObjectsCount == hiddenObjectsNumber)
						break;
				}
			//If it is find the difference game mode, we are not going to instantiate anything, because list hiddenObjects are made to check if player has found object which flashes
			}else{
				//In find the difference mode, we adjust the layer of objects so each one is shown on only one side
				for(int i = 0; i < remainingHiddenObjectsList.Count; i++){
					// All selected objects become current at once, and no interface entries are
					// created.
					currentHiddenObjects.Add(remainingHiddenObjectsList[i]);
					remainingHiddenObjectsList[i].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;

					int randomSide = UnityEngine.Random.Range(0,2);
					if(randomSide == 0){
						// Each object is put on one of two layers chosen at random, so it appears
						// on only one side.
						SetSpriteRendererLayerForChildObjects(remainingHiddenObjectsList[i].transform.Find("AnimationHolder/ObjectSprite"),9);
						SetSpriteRendererLayerForChildObjects(remainingHiddenObjectsList[i].transform.Find("AnimationHolder/ParticlesHolder"),9);
					}else{
						SetSpriteRendererLayerForChildObjects(remainingHiddenObjectsList[i].transform.Find("AnimationHolder/ObjectSprite"),10);
						SetSpriteRendererLayerForChildObjects(remainingHiddenObjectsList[i].transform.Find("AnimationHolder/ParticlesHolder"),10);
					}
				}
				// In this mode every selected object is already current, so nothing is left queued
				// for replacement.
				remainingHiddenObjectsList.Clear();
			}
		}else if(GlobalVariables.gameMode == 1){
			//We add all objects to remainingHiddenObjectsList, and then we shuffle it
			for(int i = 0; i < listOfAllHiddenObjects.Length; i++){
				remainingHiddenObjectsList.Add(listOfAllHiddenObjects[i]);
			}
			
			ShuffleListElements(remainingHiddenObjectsList);

			//We save data about number of current world and number of current level
			GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
			GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;

			//This loop runs once for each offered object: it picks a random object the player will attempt to find and instantiates its interface element
			for(int i = 0; i < numberOfOfferedObjectsForSearching; i++){
				// The pick is random even though the list was shuffled above.
				int randObj = UnityEngine.Random.Range(0,remainingHiddenObjectsList.Count); //Getting random object

				GameObject objectInstantiated = Instantiate(LevelControler.Instance.hiddenObjectInterfacePrefab,Vector3.zero, LevelControler.Instance.hiddenObjectInterfacePrefab.transform.rotation);
				objectInstantiated.transform.SetParent(LevelControler.Instance.hiddenObjectsHolderInterface); 
				objectInstantiated.transform.localScale = Vector3.one;
				
				//Here we enable collider for object, because we need object to react to click on it in certain situation - if the player clicks at it when it is not supposed to be hidden
				remainingHiddenObjectsList[randObj].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;

				// Moving the object from remaining to current keeps the two lists disjoint.
				currentHiddenObjects.Add(remainingHiddenObjectsList[randObj]); //We add object to list for user interface
				remainingHiddenObjectsList.RemoveAt(randObj);

				objectInstantiated.GetComponent<HiddenObjectInterface>().hiddenObjectText.text = currentHiddenObjects[currentHiddenObjects.Count-1].translation; //Translation is going to be text in time attack mode
			}

		}

		//We change size of bonus time bar if the screen ratio is about 18:9 or wider
		if(LevelControler.Instance.interfaceCamera.aspect >= 1.98f){
			// The "Space" sibling of the bar is widened to 1740 at this aspect or wider.
			LevelControler.Instance.bonusPointsTimeBar.transform.parent.Find("Space").GetComponent<LayoutElement>().preferredWidth = 1740;
		}

		// The bar starts empty in every mode, including the swapped image in mode 7.
		LevelControler.Instance.bonusPointsTimeBar.fillAmount = 0f;

		//We store the reference to this instance
		gameplayManager = this;
	}
}
