/*
 * Draws a counter of up to eight digits from one texture atlas. Each position object is a
 * UITexture whose uvRect is set to one digit's cell. Update_Count raises the target
 * Current_Number, and Update steps the displayed Old_Number toward it by delta each frame.
 * Draw_Number splits the displayed value into digits, and Change_Texture updates only the
 * positions whose digit changed. SetNumberNoDororo jumps straight to a value with no animation.
 */
using UnityEngine;

public class DynamicNumbering : MonoBehaviour 
{
    /// <summary>
    /// 各桁の表示オブジェクト
    /// </summary>
	public GameObject[] Number_Position_Object;

    public int[] Number_Value_Store;
    
    public int Current_Number;

    public int Old_Number;

    private int delta = 0;

    private Rect[] number_uv_value;
    private UITexture texture;
	

	void Awake () 
    {
        // There is one slot per position, from index 0 (ones) to 7 (ten-millions), and all start
        // at 0, matching the digit-0 UVs set in Start.
        Number_Value_Store = new int[8];
	}
	
    void Start ()
    {
        number_uv_value = new Rect[10];
        int count = 0;
        // The atlas is read as a 4x4 grid of quarter cells, rows from v 0.75 down to 0 and columns
        // left to right. The break stops after 10 cells: digits 0-3 fill the top row, 4-7 the
        // second, and 8-9 the start of the third.
        for (float j=0.75f;j>-0.1f;j-=0.25f)
        {
            for (float i = 0; i < 1f; i += 0.25f)
            {
                if (count >= number_uv_value.Length)
                    break;

                number_uv_value[count] = new Rect(i, j, 0.25f, 0.25f);
                count++;
            }
        }

        for (int i=0;i<Number_Position_Object.Length;i++)
            Number_Position_Object[i].GetComponent<UITexture>().uvRect = number_uv_value[0];
    }
	
    public void Update_Count ( int add )
    {
        Current_Number += add;
        // The step is 10 per frame, or gap/100 when the gap is over 1000. For example, 0 to 5000
        // moves 50 per frame, reaching the target in 100 frames.
        delta = 10;
        if (Current_Number - Old_Number > 1000)
            delta = (Current_Number - Old_Number) / 100;
    }

    public void SetNumberNoDororo ( int number )
    {
        Old_Number = number;
        Current_Number = number;
        Draw_Number();
    }

    void Update () 
    {
        if (Old_Number != Current_Number)
        {
            Old_Number += delta;
            // Overshoot is clamped to the target. For example, 995 plus 10 gives 1005, which is
            // set to 1000.
            if (Old_Number > Current_Number)
                Old_Number = Current_Number;

            Draw_Number();
        }
    }

    private void Draw_Number ()
    {
        int value = Old_Number;
        // Digits are taken from the highest place down, each as value/10^k with the remainder
        // carried on. For example, 12345 gives 0s at indexes 7-5, then 1, 2, 3, 4 and 5. Below a
        // place's threshold, or at zero, that position shows 0.
        if (Old_Number > 9999999)
        {
            int num = Old_Number / 10000000;
            value = Old_Number % 10000000;
            Change_Texture(7, num);
        }
        else 
            Change_Texture(7, 0);

        if (value > 999999 || value == 0)
        {
            int num = value / 1000000;
            value = value % 1000000;
            Change_Texture(6, num);
        }
        else 
            Change_Texture(6, 0);

        if (value > 99999 || value == 0)
        {
            int num = value / 100000;
            value = value % 100000;
            Change_Texture(5, num);
        }
        else 
            Change_Texture(5, 0);

        if (value > 9999 || value == 0)
        {
            int num = value / 10000;
            value = value % 10000;
            Change_Texture(4, num);
        }
        else 
            Change_Texture(4, 0);

        if (value > 999 || value == 0)
        {
            int num = value / 1000;
            value = value % 1000;
            Change_Texture(3, num);
        }
        else 
            Change_Texture(3, 0);

        if (value > 99 || value == 0)
        {
            int num = value / 100;
            value = value % 100;
            Change_Texture(2, num);
        }
        else 
            Change_Texture(2, 0);

        if (value > 9 || value == 0)
        {
            int num = value / 10;
            value = value % 10;
            Change_Texture(1, num);
        }
        else 
            Change_Texture(1, 0);

        // After the tens step, the value left is 0-9 and becomes the ones digit.
        if (10 > value && value >= 0)
            Change_Texture(0, value);
    }

    private void Change_Texture ( int index, int number_Value )
    {
        // Indexes past the store and unchanged digits are skipped, so only changed positions get a
        // new uvRect.
        if (Number_Value_Store.Length > index && Number_Value_Store[index] != number_Value)
        {
            texture = null;
            Number_Value_Store[index] = number_Value;
            texture = Number_Position_Object[index].GetComponent<UITexture>();
            texture.uvRect = number_uv_value[number_Value];
        }
    }
}
