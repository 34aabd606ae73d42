/*
 * Tests check the UI screens, the message popup, the loading screen, the Touchable graphic, the
 * drag camera and the vignette switch, with each test starting from a cleared engine. Held and
 * Load mimic a prefab that a scene load wakes only after its serialized fields are set. AddScreen
 * attaches a screen with its raycaster and SceneController, and optional Show and Hide clips.
 * AddPopup and AddDragCamera build the fixtures that the popup and camera tests share. Time comes
 * only from Engine.Frame, so clip timing is checked by counting frame lengths.
 */
using System.IO;
using RENNOTIA.SceneManager;
using RENNOTIA.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
	// An object held inactive, as a prefab is.
	private static GameObject Held(string name)
	{
		GameObject go = new GameObject(name);
		// Components on an inactive object do not wake until Load activates it.
		go.SetActive(false);
		return go;
	}

	// Sets serialized fields (target, name, value triples) and wakes the object, as a scene load does.
	private static void Load(GameObject go, params object[] fields)
	{
		// Fields are read in triples of target, field name and value, such as (popup, "m_title",
		// title), so one call can fill fields on several components.
		for (int i = 0; i < fields.Length; i += 3)
			Engine.SetField(fields[i], (string)fields[i + 1], fields[i + 2]);
		go.SetActive(true);
	}

	// A screen with its raycaster and controller; with a clip length, Show and Hide clips of it.
	private static T AddScreen<T>(GameObject go, float clipLength = 0) where T : UIScreen
	{
		T screen = go.AddComponent<T>();
		go.AddComponent<GraphicRaycaster>();
		SceneController controller = go.AddComponent<SceneController>();
		// Without a clip length the controller gets no Animation, and Show and Hide complete at
		// once.
		if (clipLength > 0)
		{
			Animation animation = go.AddComponent<Animation>();
			animation.AddClip(new AnimationClip { length = clipLength }, "Show");
			animation.AddClip(new AnimationClip { length = clipLength }, "Hide");
			// Both clips share one length, so showing and hiding take the same time.
			Engine.SetField(controller, "m_animation", animation);
		}
		return screen;
	}

	private static Popup_Message AddPopup(out Text title, out Text message, out GameObject negative)
	{
		GameObject manager = Held("GameSceneManager");
		manager.AddComponent<GameSceneManager>();
		// The GameSceneManager is woken first so GetInstance can find it for ShowPopup.
		Load(manager);
		GameObject go = Held("Popup");
		Popup_Message popup = AddScreen<Popup_Message>(go);
		title = new GameObject("Title").AddComponent<Text>();
		message = new GameObject("Message").AddComponent<Text>();
		negative = new GameObject("No");
		Load(go, popup, "m_title", title, popup, "m_message", message, popup, "m_negativeButton", negative);
		return popup;
	}

	// Looks straight down, drags at half speed inside x -10..10, z -5..5, at height 8.
	private static CameraMovement AddDragCamera()
	{
		GameObject go = Held("Camera");
		go.transform.rotation = Quaternion.Euler(90, 0, 0);
		CameraMovement camera = go.AddComponent<CameraMovement>();
		// The Rect runs x from -10 to -10 + 20 = 10 and from -5 to 5 on the second axis, which the
		// camera applies to z.
		Load(go, camera, "bound", new Rect(-10, -5, 20, 10), camera, "m_speed", 0.5f, camera, "m_maxHeight", 8f);
		return camera;
	}

	private static void Drag(float x, float y)
	{
		// The drag reaches the camera through the gesture events it listens to.
		IT_Gesture.Dragging(new DragInfo(new Vector2(x, y)));
	}

	[Fact]
	public void ScreenShowsAndHidesAfterItsClipsInUnscaledTime()
	{
		Engine.Clear();
		Camera uiCamera = new GameObject("UICamera").AddComponent<Camera>();
		GameObject managerObject = Held("SceneManager");
		Load(managerObject, managerObject.AddComponent<SGSceneManager>(), "m_uiCamera", uiCamera);
		GameObject linked = Held("Linked");
		GameObject go = Held("Screen");
		AddScreen<UIScreen>(go, 1);
		SceneController controller = go.GetComponent<SceneController>();
		Load(go, controller, "m_objectsToActivate", new[] { linked });
		// These parts are not added by AddScreen, yet they are present once the screen is set up.
		Canvas canvas = go.GetComponent<Canvas>();
		GraphicRaycaster raycaster = go.GetComponent<GraphicRaycaster>();
		CanvasGroup group = go.GetComponent<CanvasGroup>();
		Engine.Frame(0.25f);
		// After a frame, the scene manager's UI camera has been handed to the screen's canvas.
		Assert.Same(uiCamera, canvas.worldCamera);
		// The raycaster stays off while the screen is not shown.
		Assert.False(raycaster.enabled);

		canvas.enabled = false;
		// With the time scale at 0, the clips must still run on unscaled frame time.
		Time.timeScale = 0;
		controller.Show();
		// Show turns on the canvas and the linked objects straight away, before the clip ends.
		Assert.True(canvas.enabled && linked.activeSelf);
		Engine.Frame(0.5f);
		Engine.Frame(0.25f);
		// After 0.75 s of the 1 s clip, the screen is not yet shown or clickable.
		Assert.False(controller.IsShown || raycaster.enabled);
		Engine.Frame(0.25f);
		// At 1.0 s it is shown and takes input.
		Assert.True(controller.IsShown && raycaster.enabled && group.interactable);

		int closed = 0;
		controller.Close(() => closed++);
		Engine.Frame(0.5f);
		Engine.Frame(0.25f);
		// Closing keeps the screen shown until the Hide clip has played.
		Assert.True(controller.IsShown);
		Engine.Frame(0.25f);
		// At 1 s, everything Show turned on is off again, and the close callback has run once.
		Assert.False(controller.IsShown || canvas.enabled || raycaster.enabled || group.interactable || linked.activeSelf);
		Assert.Equal(1, closed);
		controller.Show();
		Engine.Frame(1);
		Engine.Frame(1);
		controller.Close();
		Engine.Frame(1);
		Engine.Frame(1);
		Assert.False(controller.IsShown);
		// A later Close without a callback must not run the earlier callback again.
		Assert.Equal(1, closed);
	}

	[Fact]
	public void ClipsInScaledTimeWaitOutTheTimeScale()
	{
		Engine.Clear();
		GameObject go = Held("Screen");
		AddScreen<UIScreen>(go, 1);
		SceneController controller = go.GetComponent<SceneController>();
		Load(go, controller, "m_ignoreTimeScale", false);
		Time.timeScale = 0.25f;
		controller.Show();
		for (int i = 0; i < 4; i++)
		{
			Assert.False(controller.IsShown);
			Engine.Frame(1);
		}
		Assert.True(controller.IsShown);
	}

	[Fact]
	public void ScreenWithoutClipsCompletesAtOnceAndDisablingItCompletesItsHide()
	{
		Engine.Clear();
		GameObject go = Held("Screen");
		AddScreen<UIScreen>(go);
		Load(go);
		SceneController controller = go.GetComponent<SceneController>();
		GraphicRaycaster raycaster = go.GetComponent<GraphicRaycaster>();
		int closed = 0;
		controller.Show(() => closed++);
		Assert.True(controller.IsShown && raycaster.enabled);
		// The callback given to Show does not run when the screen appears.
		Assert.Equal(0, closed);
		go.SetActive(false);
		Assert.False(controller.IsShown || raycaster.enabled || go.GetComponent<Canvas>().enabled);
		// Deactivating the object finishes the hide at once and runs that callback once.
		Assert.Equal(1, closed);
	}

	[Fact]
	public void PopupFillsItsLabelsAndRunsTheButtonsCallbackOnceHidden()
	{
		Engine.Clear();
		CameraMovement camera = AddDragCamera();
		GameObject map = Held("WorldMap");
		// The world map holds the drag camera, so a shown popup can block dragging.
		Load(map, map.AddComponent<GameScene_WorldMap>(), "m_cameraMovement", camera);
		Popup_Message popup = AddPopup(out Text title, out Text message, out GameObject negative);
		Canvas canvas = popup.GetComponent<Canvas>();
		string calls = "";
		Popup_Message.Title = "Quit?";
		Popup_Message.Message = "Sure?";
		// These static settings are read by ShowPopup, and SingleButton hides the negative button.
		Popup_Message.SingleButton = true;
		// The callback logs whether the canvas is still on, so "yes " proves it runs only after
		// the popup has hidden.
		Popup_Message.OnClickPositive = () => calls += canvas.enabled ? "shown " : "yes ";
		GameSceneManager.GetInstance().ShowPopup(popup);
		Assert.Equal("Quit?", title.text);
		Assert.Equal("Sure?", message.text);
		Assert.False(negative.activeSelf);
		Drag(4, 0);
		// While the popup is up, drags do not move the camera.
		Assert.False(camera.IsMoving());
		popup.PressPositiveButton();
		Assert.Equal("yes ", calls);
		// After a press the statics are reset, so the next popup starts clear.
		Assert.True(Popup_Message.OnClickPositive == null && !Popup_Message.SingleButton);
		Drag(4, 0);
		Assert.True(camera.IsMoving());

		Popup_Message.OnClickPositive = () => calls += "yes ";
		Popup_Message.OnClickNegative = () => calls += canvas.enabled ? "shown " : "no ";
		GameSceneManager.GetInstance().ShowPopup(popup);
		Assert.True(negative.activeSelf);
		popup.PressNegativeButton();
		// Only the negative callback runs for the negative button.
		Assert.Equal("yes no ", calls);
		Assert.Null(Popup_Message.OnClickPositive);

		GameSceneManager.GetInstance().ShowPopup(popup);
		popup.PressPositiveButton();
		Assert.False(popup.GetComponent<SceneController>().IsShown);
		// With the callbacks cleared, pressing just hides the popup.
		Assert.Equal("yes no ", calls);
	}

	[Fact]
	public void BackKeyClosesTheOpenPopupWithoutCallbacksWhereNoWorldMapIsOpen()
	{
		Engine.Clear();
		Popup_Message popup = AddPopup(out _, out _, out _);
		int calls = 0;
		Popup_Message.OnClickPositive = () => calls++;
		Popup_Message.OnClickNegative = () => calls++;
		GameSceneManager.GetInstance().ShowPopup(popup);
		Engine.Frame(0.1f);
		Assert.True(popup.GetComponent<SceneController>().IsShown);
		// Escape is held for one frame and released in the finally block so the key does not leak
		// into other tests.
		Input.SetKeyDown(KeyCode.Escape, true);
		try
		{
			Engine.Frame(0.1f);
		}
		finally
		{
			Input.SetKeyDown(KeyCode.Escape, false);
		}
		Assert.False(popup.GetComponent<SceneController>().IsShown);
		// The back key closes the popup without running either callback, and it clears them.
		Assert.Equal(0, calls);
		Assert.Null(Popup_Message.OnClickPositive);
	}

	[Fact]
	public void LoadingScreenLoadsTheRequestedResourcesWhenShown()
	{
		Engine.Clear();
		string cwd = Directory.GetCurrentDirectory();
		string temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		foreach (string id in new[] { "a", "b" })
		{
			// Each resource id gets its own folder, Assets/Resources/<id>/<id>.txt, under a
			// temporary working directory.
			Directory.CreateDirectory(Path.Combine(temp, "Assets/Resources", id));
			File.WriteAllText(Path.Combine(temp, "Assets/Resources", id, id + ".txt"), "text " + id);
		}
		Directory.SetCurrentDirectory(temp);
		try
		{
			GameObject go = Held("Loading");
			LoadingScreen screen = AddScreen<LoadingScreen>(go);
			int finished = 0;
			UnityEvent onFinished = new UnityEvent();
			onFinished.AddListener(() => finished++);
			Load(go, screen, "m_onFinishedLoading", onFinished);
			SceneController controller = go.GetComponent<SceneController>();

			screen.RequestResources(new[] { "a" }, false);
			// Showing the screen loads the requested ids and then fires the finished event.
			controller.Show();
			Assert.Equal("text a", ((TextAsset)LoadingScreen.GetResource("a")[0]).text);
			Assert.Equal(1, finished);
			Assert.Null(LoadingScreen.GetResource(null));
			Assert.Null(LoadingScreen.GetResource(""));
			// A null or empty id, or one never requested, gives null.
			Assert.Null(LoadingScreen.GetResource("b"));

			// Passing true keeps "a" loaded while adding "b".
			screen.RequestResources(new[] { "b" }, true);
			controller.Show();
			Assert.NotNull(LoadingScreen.GetResource("a"));
			Assert.Single(LoadingScreen.GetResource("b"));
			screen.RequestResources(new[] { "b" }, false);
			controller.Show();
			// Passing false unloads whatever was not requested this time.
			Assert.Null(LoadingScreen.GetResource("a"));
			Assert.Equal(3, finished);
			controller.Show();
			// A Show with no new request does not fire the finished event again.
			Assert.Equal(3, finished);
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			Directory.Delete(temp, true);
		}
	}

	[Fact]
	public void TouchableBuildsNoVerticesYetTakesRaycasts()
	{
		Engine.Clear();
		GameObject canvas = new GameObject("Canvas");
		GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();
		GameObject area = new GameObject("Area");
		area.transform.parent = canvas.transform;
		Touchable touchable = area.AddComponent<Touchable>();
		Assert.Equal(0, touchable.Rebuild());
		// It builds no vertices, yet the raycaster still hits it.
		Assert.Equal(new Graphic[] { touchable }, raycaster.Raycast());
	}

	[Fact]
	public void DragMovesTheCameraAgainstTheFingerInsideItsBound()
	{
		Engine.Clear();
		CameraMovement camera = AddDragCamera();
		Drag(4, -2);
		// The camera moves against the finger at half speed: (4, -2) × 0.5 gives x -2 and z +1, at
		// the fixed height of 8.
		Assert.Equal(new Vector3(-2, 8, 1), camera.transform.position);
		Assert.True(camera.IsMoving());
		Drag(-100, 100);
		// A move of x +50 and z -50 is clamped to the bound's corner at (10, -5).
		Assert.Equal(new Vector3(10, 8, -5), camera.transform.position);
		IT_Gesture.DraggingEnd(new DragInfo(Vector2.zero));
		Assert.False(camera.IsMoving());

		camera.SetEnabled(false);
		Drag(4, -2);
		camera.SetEnabled(true);
		camera.enabled = false;
		Drag(4, -2);
		// Both SetEnabled(false) and disabling the component stop drags from moving the camera, so
		// it is still at (10, -5).
		Assert.False(camera.IsMoving());
		camera.enabled = true;
		Drag(4, -2);
		// From (10, -5), the same drag moves by (-2, +1) to (8, -4).
		Assert.Equal(new Vector3(8, 8, -4), camera.transform.position);
	}

	[Fact]
	public void VignetteFollowsTheDeviceAndSwitchesTheEffect()
	{
		foreach (bool supported in new[] { false, true })
		{
			Engine.Clear();
			SystemInfo.supportsImageEffects = supported;
			GameObject go = Held("Camera");
			FXPostProcess vignette = go.AddComponent<FXPostProcess>();
			CameraPostProcessContainer container = go.AddComponent<CameraPostProcessContainer>();
			Load(go, container, "m_vignette", vignette);
			// On load, the setting follows whether the device supports image effects.
			Assert.Equal(supported, CameraPostProcessContainer.EnableVignette);
			Assert.Equal(supported, vignette.enabled);
			CameraPostProcessContainer.EnableVignette = !supported;
			// Setting the static switch turns the referenced effect on or off.
			Assert.Equal(!supported, vignette.enabled);
		}
		Engine.Clear();
		GameObject bare = Held("Camera");
		bare.AddComponent<CameraPostProcessContainer>();
		Load(bare);
		CameraPostProcessContainer.EnableVignette = true;
		// With no vignette assigned, setting true still reads back false.
		Assert.False(CameraPostProcessContainer.EnableVignette);
	}
}
