using UnityEngine;

public class BarScaler : MonoBehaviour
{
    public void setValue(float value)
    {
        transform.localScale = new Vector3(value / 100f, 1, 1);
    }
}
