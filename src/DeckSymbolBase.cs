using UnityEngine;

/// <summary>
/// Deck symbol base class which initiate symbol Sprite and provide methods to change symbol of given deck symbol.
/// </summary>
public class DeckSymbolBase : MonoBehaviour
{
    /// <summary>
    /// Name of the animation on the symbol sprite whose frames hold the deck symbols; SetSymbol
    /// selects a frame of it by index.
    /// </summary>
    private const string symbolAnim = "Symbols";
    
    public GameObject symbolPrefab;
    protected PackedSprite symbolSprite;
    protected Vector3 symbolPosition = new Vector3(0.00f,0.00f,0.00f);
    // Use this for initialization
    protected virtual void Awake()
    {
        // The prefab is spawned at the origin in world space before being parented, so its world
        // placement is set here, not relative to this object.
        GameObject symbolPref = (GameObject)Instantiate(symbolPrefab, symbolPosition, Quaternion.identity);
        symbolPref.transform.parent = gameObject.transform;
        symbolSprite = symbolPref.GetComponent<PackedSprite>();
    }

    public void SetSymbol(int symbolIndex)
    {
        // Play then pause at once shows one still frame; symbolIndex must be a valid frame index
        // of the animation.
        symbolSprite.PlayAnim(symbolAnim, symbolIndex);
        symbolSprite.PauseAnim();
    }
}
