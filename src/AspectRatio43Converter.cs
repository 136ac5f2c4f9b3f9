/*
 * Squashes this object's vertical scale and pushes it away from the vertical center when the
 * screen is not 16:9, using the stored original screen size, then removes only this component two
 * seconds later. A separate helper returns the greatest common divisor of two numbers.
 */
using UnityEngine;

public class AspectRatio43Converter : MonoBehaviour {
	private void Awake()
	{
		this.SetConverter();
	}

	private void SetConverter()
	{
        if(SceneDirector.Instance.IsNot16_9())
        {
            float WIDTH = Option.GetOption(Option.OptionType.Original_Screen_Width, Screen.width);
			float HEIGHT = Option.GetOption(Option.OptionType.Original_Screen_Height, Screen.height);
            float aspectRatio = WIDTH / HEIGHT;
            // For 4:3, aspectRatio is about 1.333, so radio is about 0.667 and the height shrinks
            // to two thirds; 16:10 gives about 0.889, and 16:9 would give 1.
            float radio = 2.0f - (16.0f / 9.0f) / aspectRatio;
            
			// Ratios of 2 or wider leave the object unchanged.
			if (aspectRatio < 2.0f)
			{
				this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y * radio, this.transform.localScale.z);
				// Offset in a 720-unit-tall layout: for 4:3, (480 - 720) * 0.5 = -120, so an
				// object below center moves down 120, one above moves up 120, and one at exactly 0
				// stays put.
				float height = ((720.0f * radio) - 720.0f) * 0.5f;
				if (this.transform.localPosition.y < 0.0f)
				{
					this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + height, this.transform.localPosition.z);
				}
				else if(this.transform.localPosition.y > 0.0f)
				{
					this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - height, this.transform.localPosition.z);
				}
			}
		}

		this.Invoke("SelfDestroy", 2.0f);
	}

	private void SelfDestroy()
	{
		GameObject.Destroy(this);
	}
    
    //최대공약수 계산.
    public uint GetGreatestCommonDivisor(uint value1, uint value2)
    {
        uint tempVal;
        // Euclid's algorithm: for 1920 and 1080 the remainders run 840, 240, 120, 0, giving 120;
        // if value2 starts at 0, value1 is returned unchanged.
        while (value2 != 0)
        {
            tempVal = value1 % value2;
            value1 = value2;
            value2 = tempVal;
        }
        return value1;
    }

};
