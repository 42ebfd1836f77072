/*
 * Stores one seed type's count and shows every change in the UI text through the property setter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SeedInfoBehaviour : MonoBehaviour
{
    public SeedType seedType;
    public Image sprSeed;
    [SerializeField]
    TextMeshProUGUI valueSeedTxt;
    int equipedSeedValue;
    public int _equipedSeedValue {get {return equipedSeedValue; }set { equipedSeedValue = value; valueSeedTxt.text = equipedSeedValue.ToString(); } }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    internal void Increment()
    { 
       _equipedSeedValue++;
    }
    internal void Decrement()
    {
        _equipedSeedValue--;
        // Clamps at zero: decrementing 0 gives -1, which is set back to 0, and both writes update
        // the text.
        _equipedSeedValue = (_equipedSeedValue < 0) ? 0 : _equipedSeedValue;
    }
}
