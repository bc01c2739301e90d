/*
 * Moves the ball at a fixed speed in a random direction, shows or hides it by its Upgrade level,
 * and gives it the sprite and color chosen in BallSpriteManager. Awake saves the renderer's scene
 * sprite and color as defaults and subscribes to the upgrade's buy event. Start applies the
 * manager's current choices and subscribes to its change events. OnDestroy removes all three
 * handlers. LoadSave hides a locked ball or launches an unlocked one, and a later buy of a locked
 * ball's upgrade shows and launches it.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Upgrade Upgrade;
    public float Speed = 5f;

    private Rigidbody2D _rigidbody;
    private SpriteRenderer _spriteRenderer;
    private Sprite _defaultSprite;
    private Color _defaultColor;
    /// <summary>
    /// Adds up the damage passed to OnBlockHit.
    /// </summary>
    private double _totalScore;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _defaultSprite = _spriteRenderer.sprite;
        _defaultColor = _spriteRenderer.color;

        Upgrade.OnUpgradeBuy += OnUpgradeBuy;
    }

    private void Start()
    {
        BallSpriteManager.OnSpriteChange += SetSprite;
        BallSpriteManager.OnColorChange += SetColor;

        SetSprite(BallSpriteManager.GetCurrentSprite());
        SetColor(BallSpriteManager.GetCurrentColor());
    }

    private void OnDestroy()
    {
        Upgrade.OnUpgradeBuy -= OnUpgradeBuy;
        BallSpriteManager.OnSpriteChange -= SetSprite;
        BallSpriteManager.OnColorChange -= SetColor;
    }

    private void Update()
    {
        // Bounces may change the speed, so it is set back each frame.
        Vector2 velocity = _rigidbody.velocity;
        // A ball at rest stays at rest; a moving ball keeps its direction.
        if (velocity != Vector2.zero)
            _rigidbody.velocity = velocity.normalized * Speed;
    }

    /// <summary>
    /// No save means the ball is still locked (level -1); a locked ball stays hidden.
    /// </summary>
    public void LoadSave(BallData data)
    {
        // A missing save and a saved level of -1 both leave the ball locked.
        Upgrade.SetLevel(data != null ? data.Level : -1);

        if (Upgrade.GetCurrentLevel() < 0)
            gameObject.SetActive(false);
        else
            Launch();
    }

    public BallData GetData()
    {
        // Only the level is saved, and -1 for a locked ball reloads as locked.
        return new BallData { Level = Upgrade.GetCurrentLevel() };
    }

    public float GetSpeed()
    {
        return Speed;
    }

    public Color GetSpriteColor()
    {
        return _spriteRenderer.color;
    }

    public void OnBlockHit(double damage)
    {
        _totalScore += damage;
    }

    /// <summary>
    /// Fires before the level is raised, so level -1 means this buy unlocks the ball.
    /// </summary>
    private void OnUpgradeBuy()
    {
        // Buys of an upgrade that is already unlocked do nothing here.
        if (Upgrade.GetCurrentLevel() != -1) return;

        gameObject.SetActive(true);
        Launch();
        MixpanelManager.Instance.TrackNewBallUnlocked(Upgrade.Id, GameManager.Instance.GetScore(), GameManager.Instance.GetTotalScore());
    }

    private void Launch()
    {
        // Every direction is equally likely; for example, an angle of π/2 gives (0, 1) × Speed,
        // straight up.
        float angle = Random.Range(0f, 2f * Mathf.PI);
        _rigidbody.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Speed;
    }

    private void SetSprite(Sprite sprite)
    {
        // Skips the change when the object has no renderer or it has been destroyed.
        if (_spriteRenderer == null) return;
        // A null sprite restores the sprite the renderer had in the scene.
        if (sprite == null)
            _spriteRenderer.sprite = _defaultSprite;
        else
            _spriteRenderer.sprite = sprite;
    }

    private void SetColor(Color color)
    {
        if (_spriteRenderer == null) return;
        // Color.clear (0, 0, 0, 0) means the default color, so a fully transparent color can't be
        // applied.
        if (color == Color.clear)
            _spriteRenderer.color = _defaultColor;
        else
            _spriteRenderer.color = color;
    }
}
