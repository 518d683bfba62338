/*
 * Picks a UISprite's image by number: the Number setter builds the sprite name from mPrefixName
 * and resizes it with MakePixelPerfect, and Show turns the whole GameObject on or off.
 */
using UnityEngine;

/// <summary>
///  설명    :   숫자에 맞게 sprite 를 선택.
/// </summary>

public class WSScoreSprite : MonoBehaviour
{
    public int mNumber = 0;
    public string mPrefixName = "score02_";
    public bool mbShow = true;

    void Start()
    {
        UISprite sprite = GetComponent<UISprite>();

        if (sprite)     /** 다음 코드는 실행 시점에 한번 호출해준다. **/
        {
            sprite.MakePixelPerfect();
        }
    }

    void Update()
    {

    }

    public int Number
    {
        set
        {
            mNumber = value;

            UISprite sprite = GetComponent<UISprite>();

            // With the default prefix, 7 selects "score02_7", -1 selects "score02_dot", -2
            // "score02_slash", and -3 falls through to "score02_-3".
            if (mNumber == -1)
                sprite.spriteName = mPrefixName + "dot";

            else if (mNumber == -2)
                sprite.spriteName = mPrefixName + "slash";

			else
                sprite.spriteName = mPrefixName + mNumber.ToString();

            sprite.MakePixelPerfect();
        }
    }

    public bool Show
    {
        set
        {
            mbShow = value;
            this.gameObject.SetActive(mbShow);
        }
    }
}
