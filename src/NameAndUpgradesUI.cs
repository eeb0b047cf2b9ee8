/*
 * Shows the selected car's name and its engine, suspension and tire levels, and sells upgrades for
 * coins. A car spawn sets the target car through SetCar. A change in coins re-checks which upgrade
 * buttons can be pressed. Each click upgrades the part, refreshes the text, deducts the price and
 * saves. Prices grow with level through GetUpgradePriceByLevel, and 20 is the top level for every
 * part.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameAndUpgradesUI : MonoBehaviour {

    public Text Name;

    public Text EngineLevel;
    public Text EngineUpgradePrice;
    public Button EngineUpgradeButton;

    public Text SuspensionLevel;
    public Text SuspensionUpgradePrice;
    public Button SuspensionUpgradeButton;

    public Text TireLevel;
    public Text TireUpgradePrice;
    public Button TireUpgradeButton;

	public Color NotEnoughMoneyColor = Color.red;
	/// <summary>
	/// Clear marks that the default price color hasn't been captured yet; SetCar copies it from the
	/// engine price text once, so the red shown for unaffordable prices can later be turned back.
	/// </summary>
	private Color m_defaultPriceColor = Color.clear;

    private Car m_car;

    public void Awake()
    {
        EngineUpgradeButton.onClick.AddListener(EngineUpgradeButtonClick);
        SuspensionUpgradeButton.onClick.AddListener(SuspensionUpgradeButtonClick);
        TireUpgradeButton.onClick.AddListener(TireUpgradeButtonClick);
    }

    public void SetCar(Car car)
    {
        m_car = car;

		if ( m_defaultPriceColor == Color.clear )
		{
			m_defaultPriceColor = EngineUpgradePrice.color;
		}

        Name.text = car.CarName.ToUpper();

        UpdateText();
        UpdateButtons();
    }

	private void OnEnable()
	{
        GameController.OnCoinsAmountChanged += OnCoinsAmountChanged;
        // These handlers are subscribed only while the panel is enabled and removed in OnDisable,
        // so a disabled panel gets no coin or spawn events.
        CarSpawner.OnCarSpawn += OnCarSpawn;
	}

    private void OnCarSpawn(Car car)
    {
        SetCar(car);
    }

	private void OnDisable()
	{
		GameController.OnCoinsAmountChanged -= OnCoinsAmountChanged;
		CarSpawner.OnCarSpawn -= OnCarSpawn;
	}

	private void OnCoinsAmountChanged (int dif)
	{
        UpdateButtons();
	}
		
	private void EngineUpgradeButtonClick()
	{
        if (m_car == null)
        {
            return;
        }

        m_car.UpgradeEngine();

		UpdateText();

        // The level has already gone up, so subtracting one gives the level just paid for: going
        // from 2 to 3 costs the level-2 price of 46.
        GameController.Instance.Coins -= GetUpgradePriceByLevel(m_car.EngineLevel - 1);
        GameController.Instance.SaveGame();
	}

	private void SuspensionUpgradeButtonClick()
	{
        if (m_car == null)
        {
            return;
        }

        m_car.UpgradeSuspension();

		UpdateText();

        GameController.Instance.Coins -= GetUpgradePriceByLevel(m_car.SuspensionLevel - 1);
        GameController.Instance.SaveGame();
    }

	private void TireUpgradeButtonClick()
	{
        if (m_car == null)
        {
            return;
        }

        m_car.UpgradeTires();

		UpdateText();

        GameController.Instance.Coins -= GetUpgradePriceByLevel(m_car.TiresLevel - 1);
        GameController.Instance.SaveGame();
    }

	private void UpdateButtons()
	{
        // A button needs both enough coins for the current level's price and a level below 20; the
        // price color checks only the coins.
        EngineUpgradeButton.interactable = GameController.Instance.Coins >= GetUpgradePriceByLevel(m_car.EngineLevel) && m_car.EngineLevel < 20;
		EngineUpgradePrice.color = GameController.Instance.Coins >= GetUpgradePriceByLevel(m_car.EngineLevel) ? m_defaultPriceColor : NotEnoughMoneyColor;

        SuspensionUpgradeButton.interactable = GameController.Instance.Coins >= GetUpgradePriceByLevel(m_car.SuspensionLevel) && m_car.SuspensionLevel < 20;
		SuspensionUpgradePrice.color = GameController.Instance.Coins >= GetUpgradePriceByLevel(m_car.SuspensionLevel) ? m_defaultPriceColor : NotEnoughMoneyColor;

        TireUpgradeButton.interactable = GameController.Instance.Coins >= GetUpgradePriceByLevel(m_car.TiresLevel) && m_car.TiresLevel < 20;
		TireUpgradePrice.color = GameController.Instance.Coins >= GetUpgradePriceByLevel(m_car.TiresLevel) ? m_defaultPriceColor : NotEnoughMoneyColor;
    }

	private void UpdateText()
	{
        EngineLevel.text = string.Format("LEVEL {0} / 20", m_car.EngineLevel);
        SuspensionLevel.text = string.Format("LEVEL {0} / 20", m_car.SuspensionLevel);
        TireLevel.text = string.Format("LEVEL {0} / 20", m_car.TiresLevel);

        // At level 20 the price text shows MAX instead of a number.
        EngineUpgradePrice.text = m_car.EngineLevel == 20 ? "MAX" : GetUpgradePriceByLevel(m_car.EngineLevel).ToString();
        SuspensionUpgradePrice.text = m_car.SuspensionLevel == 20 ? "MAX" : GetUpgradePriceByLevel(m_car.SuspensionLevel).ToString();
        TireUpgradePrice.text = m_car.TiresLevel == 20 ? "MAX" : GetUpgradePriceByLevel(m_car.TiresLevel).ToString();
    }

    private int GetUpgradePriceByLevel(int level)
    {
        // A linear part plus a squared term: level 1 costs 20, level 2 costs 40 + 6 = 46, and
        // level 3 costs 60 + 24 = 84.
        return level * 20 + (level - 1) * (level - 1) * 6;
    }
}
