using Assets.Scripts.Objects.FieldObjects;
using Assets.Scripts.Objects.FieldObjects.Managers;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Players.Abilities;
using Assets.Scripts.Objects.Water;
using Assets.Scripts.UI;
using Assets.Scripts.UI.CameraUtils;
using Assets.Scripts.UI.ScrollPanel;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets the scene up, starts the run from the menu, keeps the score and the coins, and ends the
/// run once.
/// </summary>
public sealed class GameManager : Singleton<GameManager>
{
    private const string CoinsKey = "Coins";
    private const string MaxScoreKey = "MaxScore";
    private const string SelectedAvatarKey = "SelectedAvatar";

    [Header("Links")]
    [SerializeField] private FieldManager fieldManager;
    [SerializeField] private DistanceField distanceField;
    [SerializeField] private PlayerController playerController;
    [SerializeField] private AvatarsManager avatarsManager;
    [SerializeField] private InterfaceManager interfaceManager;
    [SerializeField] private CameraController cameraController;
    [SerializeField] private WaterController waterController;
    [SerializeField] private AbilityJump abilityJump;
    [SerializeField] private ScrollPanelController scrollPanelController;

    private int m_score;
    private bool m_isWaitingForCamera;

    public bool IsGameEnd { get; private set; }

    public bool IsNeedToMove { get; set; }

    /// <summary>
    /// Coins earned in this run.
    /// </summary>
    public int Coins { get; private set; }

    /// <summary>
    /// The saved balance.
    /// </summary>
    public int CoinsAmount => SaveHandler.Instance.GetInt(CoinsKey);

    private void Start()
    {
        avatarsManager.Initilize();
        interfaceManager.Initialize(avatarsManager);
        LoadSelectedAvatarIndex(SaveHandler.Instance.GetInt(SelectedAvatarKey));

        fieldManager.MaxBlockHeight = abilityJump.MaxJumpHeight;
        fieldManager.MinDistanceBetweenBlocks = playerController.PlayersHeight;
        fieldManager.Initilize();
        distanceField.Initialize(fieldManager);
    }

    private void Update()
    {
        // The in-game screen waits for the camera to finish its return.
        if (m_isWaitingForCamera && cameraController.IsReadyToPlay)
        {
            m_isWaitingForCamera = false;
            interfaceManager.ActivatePlayerInterface();
        }
    }

    public void StartGame()
    {
        cameraController.StartCameraReturing();
        distanceField.StartFieldReturning();
        waterController.CanStartFlooding = true;
        m_isWaitingForCamera = true;
    }

    public void EndGame()
    {
        if (IsGameEnd)
        {
            return;
        }
        IsGameEnd = true;
        // Read before the results panel saves a new record.
        int bestScore = SaveHandler.Instance.GetInt(MaxScoreKey);
        interfaceManager.ActivateDeathPanel(m_score, Coins);
        scrollPanelController.Initialize(m_score, bestScore);
    }

    public void IncreseScore()
    {
        m_score++;
        interfaceManager.UpdateScore(m_score);
    }

    /// <summary>
    /// Changes the saved balance; a negative amount is a purchase and does not count as earned.
    /// </summary>
    public void IncreseCoins(int amount)
    {
        int coins = CoinsAmount + amount;
        SaveHandler.Instance.SetInt(CoinsKey, coins);
        if (amount > 0)
        {
            Coins += amount;
        }
        interfaceManager.UpdateCoinsAmount(coins);
    }

    public void IncreseCoinsOnDeathPanel(int amount)
    {
        IncreseCoins(amount);
        interfaceManager.UpdateCoinsAmountOnDeathPanel(amount);
    }

    public void DoubleCoins()
    {
        IncreseCoinsOnDeathPanel(Coins);
    }

    public void MoveField(float speed)
    {
        fieldManager.MoveField(speed);
    }

    /// <summary>
    /// Distance along x from the position to the next pillar in turn.
    /// </summary>
    public float GetDistanceToPlayer(Vector3 position)
    {
        return fieldManager.NextFieldPosition.x - position.x;
    }

    public void LoadSelectedAvatarIndex(int index)
    {
        playerController.LoadAvatars(avatarsManager.GetAvatarsPairByIndex(index));
        SaveHandler.Instance.SetInt(SelectedAvatarKey, index);
    }

    public void Restart()
    {
        SceneManager.LoadScene(0);
    }
}
