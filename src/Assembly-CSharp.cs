/*
 * MonoBehaviour components for a Unity arena scene: a camera rig that glides between fixed poses,
 * camera shakes driven by distance, input or trigger volumes, alpha and intensity flash effects
 * for sprites, UI and text, body parts that chase a target, and food that bursts into particles
 * and sound when consumed. The components share no state with one another; they meet only through
 * inspector references and the CameraShaker.Instance and GlobalAudio.Instance singletons. Each
 * shake component that keeps a CameraShakeInstance hands it to the shaker once in Start and
 * afterwards only changes its values or fade. FlashIntensity turns itself off in Awake, is
 * switched on by Flash or FlashColor, and switches off again once its values settle.
 */
using System.Collections;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Arena : MonoBehaviour
{
  public GameObject arenaError;
  public CameraBounds bounds;

  public void SetSize(CameraBounds bounds)
  {
    this.bounds = bounds;
  }

  public void PlayAudio()
  {
    // Only switches the error object on; if it is already active in the hierarchy, nothing
    // happens.
    if (this.arenaError.activeInHierarchy)
      return;
    this.arenaError.SetActive(true);
  }
}

public class AutoDestroy : MonoBehaviour
{
  public float lifetime;

  private void Start()
  {
    // Schedules destruction lifetime seconds after Start; a lifetime of 0 destroys the object at
    // the end of that frame.
    Destroy(this.gameObject, lifetime);
  }

  private void Update()
  {
  }
}

public class Bodypart : MonoBehaviour
{
  public Transform target;
  public Snake snake;
  public float rotationSpeed;
  public FlashIntensity flash;
  public Animator animator;

  private void Start()
  {
  }

  /// <summary>
  /// Coroutine that snaps to from, then steps speed units per second toward to. MoveTowards never
  /// overshoots, so the last step lands on to and the loop ends.
  /// </summary>
  public IEnumerator MoveToRoutine(float speed, Vector3 from, Vector3 to)
  {
    this.transform.position = from;
    while (this.transform.position != to)
    {
      this.transform.position = Vector3.MoveTowards(this.transform.position, to, speed * Time.deltaTime);
      yield return null;
    }
  }

  private void Update()
  {
    float distance = Vector3.Distance(this.transform.position, this.target.position);
    // The Lerp fraction is speedProximity/distance*dt, so each step covers about speedProximity*dt
    // units whatever the gap. With speedProximity 5, dt 0.02 and distance 2, the fraction is 0.05
    // and the part moves 0.1. At distance 0 the fraction is infinite and Lerp clamps it to 1,
    // leaving the part on the target.
    this.transform.position = Vector3.Lerp(this.transform.position, this.target.position, Globals.speedProximity / distance * Time.deltaTime);
  }
}

public class CameraRig : MonoBehaviour
{
  public Transform[] positions = null;
  public float animationDuration = 1f;
  public AnimationCurve curve = new AnimationCurve();
  public Camera camera;
  public Animator animator;
  /// <summary>
  /// Move progress from 0 to 1; any value at or above 1 means the rig is idle.
  /// </summary>
  private float t = 1f;
  private Transform target;
  private Transform currentPosition;

  private void Awake()
  {
    // Current and target start out equal with t at 1, so Update does nothing until
    // NavigateToPosition is called.
    this.currentPosition = this.target = this.positions[0];
    this.transform.position = this.currentPosition.position;
    this.transform.rotation = this.currentPosition.rotation;
  }

  public void NavigateToPosition(int position)
  {
    // The rig travels from the position it last headed for to the new one.
    this.currentPosition = this.target;
    // If a move is still running, the next frame lerps from the old target's pose instead of the
    // rig's present pose, so the rig jumps there first.
    this.target = this.positions[position];
    this.t = 0.0f;
  }

  private void Update()
  {
    if (this.t >= 1f)
      return;
    // Adding dt/animationDuration makes a full move last animationDuration seconds; the curve then
    // reshapes that linear progress for both position and rotation.
    this.t += Time.deltaTime / this.animationDuration;
    this.transform.position = Vector3.Lerp(this.currentPosition.position, this.target.position, this.curve.Evaluate(this.t));
    this.transform.rotation = Quaternion.Lerp(this.currentPosition.rotation, this.target.rotation, this.curve.Evaluate(this.t));
  }
}

public class Decoration : MonoBehaviour
{
  private void Start()
  {
  }

  private void Update()
  {
  }
}

public class ShakeByDistance : MonoBehaviour
{
  public GameObject Player;
  public float Distance;
  private CameraShakeInstance _shakeInstance;

  private void Start()
  {
    // Starts at zero and fully faded out, so nothing shakes until the player comes within range. The
    // shaker is given it once; Update only changes it.
    this._shakeInstance = new CameraShakeInstance(0.0f, 0.0f);
    this._shakeInstance.StartFadeOut(0.0f);
    CameraShaker.Instance.Shake(this._shakeInstance);
  }

  private void Update()
  {
    float distance = Mathf.Abs(Vector3.Distance(this.transform.position, this.Player.transform.position));
    if (distance < this.Distance)
    {
      // Strength grows linearly as the player nears. With Distance 10 and the player at 4, the
      // factor is 0.6, giving magnitude 1.8 and roughness 3; at distance 0 they reach 3 and 5.
      this._shakeInstance.Magnitude = (1f - distance / this.Distance) * 3f;
      this._shakeInstance.Roughness = (1f - distance / this.Distance) * 5f;
      this._shakeInstance.StartFadeIn(1f);
    }
    else
    {
      // Once the fade-out has reached zero, it is not restarted on every frame spent out of range.
      if (this._shakeInstance.NormalizedFadeTime <= 0.0f)
        return;
      this._shakeInstance.Magnitude = 0.0f;
      this._shakeInstance.Roughness = 0.0f;
      this._shakeInstance.StartFadeOut(1f);
    }
  }
}

public class ShakeOnKeyPress : MonoBehaviour
{
  public float Magnitude;
  public float Roughness;
  public float FadeOutTime;

  private void Update()
  {
    if (Input.GetAxis("Horizontal") == 0.0f)
      return;
    // Starts a new one-off shake on every frame the horizontal axis is non-zero, each with a fixed
    // 0.1 s fade-in.
    CameraShaker.Instance.ShakeOnce(this.Magnitude, this.Roughness, 0.1f, this.FadeOutTime);
  }
}

public class ShakeOnTrigger : MonoBehaviour
{
  private CameraShakeInstance _shakeInstance;

  private void Start()
  {
    // Faded out at once so it stays still until a collider enters; the shaker is given it once.
    this._shakeInstance = new CameraShakeInstance(2.5f, 4f);
    this._shakeInstance.StartFadeOut(0.0f);
    CameraShaker.Instance.Shake(this._shakeInstance);
  }

  private void OnTriggerEnter(Collider c)
  {
    // Any collider's enter or exit sets the fade, so one collider leaving fades the shake out even
    // if another is still inside.
    this._shakeInstance.StartFadeIn(1f);
  }

  private void OnTriggerExit(Collider c)
  {
    this._shakeInstance.StartFadeOut(1f);
  }
}

public class ShakeDemo : MonoBehaviour
{
  private Vector3 posInf = CameraShaker.presetInfluence;
  private Vector3 rotInf = CameraShaker.presetRotInfluence;
  private float magn = 10f;
  private float rough = 10f;
  private float fadeIn = 0.1f;
  private float fadeOut = 0.5f;
  private bool modValues = true;
  private bool showList = true;
  private CameraShakeInstance shake;

  private delegate float Slider(float val, string prefix, float min, float max, int pad);
}

public class FlashInAnimation : MonoBehaviour
{
  public int flashes = 2;
  public Vector2 timeBetweenFlashes = new Vector2(0.08f, 0.1f);
  public bool disableAfter = true;
  public bool flashOnEnable = true;
  private int flashCounter = 0;
  private float t = 0.0f;
  private Graphic graphic;
  private SpriteRenderer rend;

  private void Awake()
  {
    this.graphic = this.GetComponent<Graphic>();
    this.rend = this.GetComponent<SpriteRenderer>();
  }

  private void OnEnable()
  {
    if (!this.flashOnEnable)
      return;
    this.Flash();
  }

  /// <summary>
  /// Resets the timer and counter and hides the graphic; Update then toggles the alpha.
  /// </summary>
  public void Flash()
  {
    this.enabled = true;
    this.t = 0.0f;
    this.flashCounter = 0;
    this.SetAlpha(0.0f);
  }

  private void SetAlpha(float a)
  {
    if (this.graphic != null)
    {
      Color color = this.graphic.color;
      color.a = a;
      this.graphic.color = color;
    }
    if (this.rend == null)
      return;
    Color rendColor = this.rend.color;
    rendColor.a = a;
    this.rend.color = rendColor;
  }

  private float GetAlpha()
  {
    return this.graphic != null ? this.graphic.color.a : this.rend.color.a;
  }

  private void Update()
  {
    if (this.t > 0.0f)
    {
      this.t -= Time.deltaTime;
    }
    else
    {
      // With flashes = 2, toggles happen at counts 0 to 4, five in all (visible, hidden, visible,
      // hidden, visible), so the graphic ends opaque. Visible spells last timeBetweenFlashes.x and
      // hidden ones last .y.
      if (this.flashCounter > this.flashes * 2)
      {
        // With disableAfter false the component stays enabled and simply returns here on every
        // frame.
        if (!this.disableAfter)
          return;
        this.enabled = false;
        this.t = 0.0f;
      }
      else
      {
        if (this.t <= 0.0f)
        {
          this.t += this.timeBetweenFlashes[this.flashCounter % 2 == 0 ? 0 : 1];
          ++this.flashCounter;
          this.SetAlpha(this.GetAlpha() == 0.0f ? 1f : 0.0f);
        }
        // Subtracting this frame's time right away makes the new interval start counting at once.
        this.t -= Time.deltaTime;
      }
    }
  }
}

public class FlashIntensity : MonoBehaviour
{
  public float flashSmoothness = 25f;
  public float colorSmoothness = 25f;
  private Renderer renderer;
  private Color baseColor;
  public string param = "_Intensity";
  private SpriteRenderer spriteRenderer;

  private void Awake()
  {
    this.renderer = this.GetComponent<Renderer>();
    this.spriteRenderer = this.GetComponent<SpriteRenderer>();
    // Stays off until Flash or FlashColor enables it.
    this.enabled = false;
  }

  private void Start()
  {
  }

  /// <summary>
  /// Paints the colour straight away and makes it the colour Update eases toward; the intensity is
  /// left alone.
  /// </summary>
  public void FlashColor(Color color)
  {
    this.enabled = true;
    this.baseColor = color;
    this.renderer.material.SetColor("_Color", color);
    if (this.spriteRenderer != null)
      this.spriteRenderer.color = color;
  }

  /// <summary>
  /// Takes the material's present colour as the base to return to and raises the parameter to
  /// intensity.
  /// </summary>
  public void Flash(float intensity = 3f)
  {
    this.enabled = true;
    this.baseColor = this.renderer.material.GetColor("_Color");
    this.renderer.material.SetFloat(this.param, intensity);
    if (this.spriteRenderer != null)
      this.spriteRenderer.material.SetFloat(this.param, intensity);
  }

  private void Update()
  {
    // At or below 0.9 the parameter drains toward 0 at flashSmoothness per second, clamped to
    // 0–1000; above 0.9 it eases toward 1. A flash of 3 with smoothness 25 and dt 0.02 halves the
    // gap each frame: 2, 1.5, 1.25, and so on until it is within 1.01.
    if (this.renderer.material.GetFloat(this.param) <= 0.9f)
    {
      this.renderer.material.SetFloat(this.param, Mathf.Clamp(this.renderer.material.GetFloat(this.param) - Time.deltaTime * this.flashSmoothness, 0.0f, 1000f));
      if (this.spriteRenderer != null)
        this.spriteRenderer.material.SetFloat(this.param, Mathf.Clamp(this.spriteRenderer.material.GetFloat(this.param) - Time.deltaTime * this.flashSmoothness, 0.0f, 1000f));
    }
    else
    {
      Material material = this.renderer != null ? this.renderer.material : this.spriteRenderer.material;
      material.SetFloat(this.param, Mathf.Lerp(material.GetFloat(this.param), 1f, Time.deltaTime * this.flashSmoothness));
    }
    if (this.spriteRenderer != null)
      this.spriteRenderer.color = Color.Lerp(this.spriteRenderer.color, this.baseColor, Time.deltaTime * this.colorSmoothness);
    else
      this.renderer.material.SetColor("_Color", Color.Lerp(this.renderer.material.GetColor("_Color"), this.baseColor, Time.deltaTime * this.colorSmoothness));
    // Turns itself off once the colour, compared as an RGBA vector, is within 0.01 of baseColor and
    // the intensity has eased back.
    if (Vector4.Distance(this.spriteRenderer != null ? this.spriteRenderer.color : this.renderer.material.GetColor("_Color"), this.baseColor) <= 0.01f && this.renderer.material.GetFloat(this.param) <= 1.01f)
      this.enabled = false;
  }
}

public class FlashText : MonoBehaviour
{
  private TMP_Text text;
  public float flashCycle = 0.1f;
  private Color baseColor;
  private Color targetColor;

  private void Awake()
  {
    this.text = this.GetComponent<TMP_Text>();
    this.baseColor = this.text.color;
    this.targetColor = this.baseColor;
    this.targetColor.a = 0.0f;
  }

  private void Update()
  {
    // Alpha eases toward 0 while the text is at least half visible, by dt/flashCycle of the gap
    // per frame; with 0.1 and dt 0.016, about 26 frames take it from 1 down to 0.01.
    this.targetColor.a = Mathf.Lerp(this.targetColor.a, this.text.color.a < 0.5f ? 1f : 0.0f, Time.deltaTime / this.flashCycle);
    this.text.color = this.targetColor;
    // Near zero, the target jumps to full alpha, so the text reappears on the next frame instead
    // of fading back in.
    if (this.text.color.a <= 0.01f)
    {
      Color color = this.baseColor;
      color.a = 1f;
      this.targetColor = color;
    }
    if (this.text.color.a < 0.996f)
      return;
    // Once fully visible, the target returns to the original colour and the fade-out starts again.
    this.targetColor = this.baseColor;
  }
}

public class Food : MonoBehaviour
{
  public ParticleSystem ps;
  public AudioClip consumeFX;

  public void Consume()
  {
    // Reloads the clip named "food" from Resources on every call, replacing any clip set in the
    // inspector.
    this.consumeFX = Resources.Load<AudioClip>("food");
    Object.Instantiate(this.ps, this.transform.position + new Vector3(0.0f, 0.5f, 0.0f), this.transform.rotation).Play();
    GlobalAudio.Instance.PlayOneShot(this.consumeFX);
    // The 0.2 s delay lets the burst and sound start; a second call inside that time spawns them
    // again.
    Object.Destroy(this.gameObject, 0.2f);
  }
}
