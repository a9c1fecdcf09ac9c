/*
 * Makes a sprite pulse gently. Awake stores the sprite's starting pixel size as the base. Each
 * time the object is enabled, a coroutine waits a random 0–1 s and then loops every frame, growing
 * width and height by up to 8% in a one-second wave. It applies the same factor to localScale as
 * well.
 */
using UnityEngine;
using System.Collections;

public class ScaleUpDownAnimation : MonoBehaviour
{
    private Vector3 originScale = Vector3.one;

    public UISprite sprite;

    void Awake()
    {
        if (sprite == null)
        {
            sprite = GetComponent<UISprite>();
        }

        originScale.x = sprite.width;
        originScale.y = sprite.height;
    }

    void OnEnable()
    {
        StartCoroutine(ScaleUpDown());
    }

    IEnumerator ScaleUpDown()
    {
        float accumTime = 0.0f;
        Vector3 scale = originScale;
        float randWaitTime = Random.Range(0.0f, 1.0f);
        yield return new WaitForSeconds(randWaitTime);

        while (true)
        {
            accumTime += Time.deltaTime;

            float degree = accumTime * 360 * Mathf.Deg2Rad;
            // Sine and cosine keep x and y a quarter cycle apart. At 0.25 s, degree is 90°, so x
            // is 1 + (1+1)/2·0.08 = 1.08 and y is 1.04; both stay between 1.0 and 1.08.
            scale.x = 1.0f + (1.0f + Mathf.Sin(degree)) / 2.0f * 0.08f;
            scale.y = 1.0f + (1.0f + Mathf.Cos(degree)) / 2.0f * 0.08f;

            sprite.width = (int)(scale.x * originScale.x);
            sprite.height = (int)(scale.y * originScale.y);

            transform.localScale = scale;
            yield return null;
        }
    }
}
