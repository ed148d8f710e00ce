/*
 * Moves a set of parallax items with device tilt. Each frame the accelerometer reading times 5 is
 * the target. The current vector steps toward that target by at most 0.1 per axis and is then
 * passed to every item. Editor menu commands collect the child items and give each one a factor
 * that grows with the square of its distance from the centre item.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfferParalaxManager : MonoBehaviour
{
    [SerializeField]
    List<OfferParalaxItem> items;
    [SerializeField]
    RectTransform centerItem;
    [SerializeField]
    float distanceScale = 3000000;

    Vector2 paralaxVector = new Vector2();
    float stepVector = 0.1f;
    Vector2 currentVector = new Vector2();
   
    private void Update()
    {
        UpdateParalaxeVector();
        items.ForEach(element => element.SetVector(currentVector));
    }

    /// <summary>
    /// Starts from the current tilt, so enabling the object does not ease in from zero.
    /// </summary>
    void OnEnable()
    {
        currentVector = Input.acceleration * 5;
    }

    void UpdateParalaxeVector()
    {
        paralaxVector = Input.acceleration*5;
        currentVector.x = ReturnNeedNumber(paralaxVector.x, currentVector.x);
        currentVector.y = ReturnNeedNumber(paralaxVector.y, currentVector.y);
    }

    /// <summary>
    /// Steps currentNumber toward nextNumber by stepVector and lands exactly on it. Going from 0
    /// toward 0.25 gives 0.1, 0.2, then 0.25.
    /// </summary>
    float ReturnNeedNumber (float nextNumber, float currentNumber)
    {
        float result = nextNumber;
        if (nextNumber > currentNumber)
        {
            result = currentNumber + stepVector >= nextNumber ? nextNumber : currentNumber + stepVector;
        }
        else
        {
            result = currentNumber - stepVector <= nextNumber ? nextNumber : currentNumber - stepVector;
        }
        return result;
    }

    [ContextMenu("Scale Factor")]
    void UpdateScaleFactor()
    {

        foreach (OfferParalaxItem item in items)
        {
            float distance = Vector2.Distance(item.GetComponent<RectTransform>().anchoredPosition, centerItem.anchoredPosition);
            // Squared distance over distanceScale, then divided by 100 in SetScaleFactor. An item
            // 3000 units away with the default scale gives 3, which becomes 0.03.
            item.SetScaleFactor(distance * distance / distanceScale);
        }
    }

    [ContextMenu("Load All Paralax Item")]
    void FindItems()
    {
        // Fills items with the OfferParalaxItem components under this object.
        transform.GetComponentsInChildren<OfferParalaxItem>(items);
    }
}
