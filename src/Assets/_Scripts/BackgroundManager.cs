/*
 * Builds a width-by-height grid of pooled Block squares centred on this transform, shades them
 * grey with darker edges, and stores them as squares[column, row]. hit sends a ripple of pulses
 * outward from a random interior cell. arrow flashes the whole grid white, with delays that grow
 * upward and away from column 10.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {


    public GameObject square;
    public int width;
    public int height;
    public Block[,] squares;

    float beatTimer;

    // Use this for initialization
    void Start ()
    {
        squares = new Block[width, height];

        square.CreatePool(width*height);
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                Block b =
                square.Spawn(transform, new Vector3(-width / 2f + j, -height / 2f + i)).GetComponent<Block>();
                // The base grey is 0.033 to 0.067, and only the first matching edge rule scales
                // it. For example, column 2 gets 0.4 times the base, column 0 goes black, and row
                // 1 gets 0.33 times.
                float g = Random.Range(0.5f, 1.0f)/15;
                if (j < 5)
                {
                    g *= 0.2f * j;
                }
                else if (i < 3)
                {
                    g *= 0.33f * i;
                }
                else if (j > width - 5)
                {
                    g *= 0.2f * (width - j);
                }
                else if (i > height - 3)
                {
                    g *= 0.33f * (height - i);
                }
                b.sr.color = new Color(g, g, g);
                squares[j, i] = b;
            }
        }
        beatTimer = 0.2f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        beatTimer -= Time.deltaTime;
	}

    public void hit()
    {
        // For sizes above 10, the centre lies between 5 and size-6, so the 9-cell window from x-4
        // to x+4 stays inside the grid.
        int x = Random.Range(5, width-5);
        int y = Random.Range(5, height-5);
        for (int i = x-4; i < x+5; i++)
        {
            for (int j = y-4; j < y+5; j++)
            {
                float dist = Vector2.Distance(new Vector2(i, j), new Vector2(x, y));
                // The delay grows and the scale target shrinks with distance. The centre pulses at
                // once to scale 2; distance 4 waits 0.2s and goes to 1.2; a window corner (about
                // 5.66) goes to about 0.87, so it shrinks.
                squares[i, j].pulse(dist/20, 2-dist/5);
            }
        }
    }

    public void arrow()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Mathf.Abs works on an int here. Column 10, row 0 gets no delay; column 0, row 0
                // waits about 0.24s; each row up adds 2/28, so row 5 adds about 0.36s.
                float f = (Mathf.Abs(10 - i) / 1.5f + j * 2) / 28;
                squares[i, j].flash(f);
            }
        }
    }
}
