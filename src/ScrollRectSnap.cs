using UnityEngine;

/// <summary>
/// Pages a container: currentStep is the page shown (x across, y down), and the container slides
/// to it after SetStep.
/// </summary>
public class ScrollRectSnap : MonoBehaviour {

	public Vector2 currentStep;

	/// <summary>
	/// The size of one page.
	/// </summary>
	public Vector2 stepSize;

	/// <summary>
	/// How fast the container slides to the page.
	/// </summary>
	public float speed = 10f;

	private RectTransform rect;
	private Vector2 startPosition;
	private Vector2 targetPosition;

	/// <summary>
	/// Takes the container's position as page 0 and shows that page.
	/// </summary>
	public void Initialize () {
		rect = GetComponent<RectTransform>();
		startPosition = rect.anchoredPosition;
		currentStep = Vector2.zero;
		targetPosition = startPosition;
	}

	public void SetStep () {
		targetPosition = new Vector2(startPosition.x - currentStep.x * stepSize.x, startPosition.y + currentStep.y * stepSize.y);
	}

	void Update () {
		if (rect == null)
			return;
		Vector2 position = rect.anchoredPosition;
		rect.anchoredPosition = position + (targetPosition - position) * Mathf.Clamp01(speed * Time.deltaTime);
	}
}
