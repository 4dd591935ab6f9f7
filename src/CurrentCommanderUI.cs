/*
 * Shows whichever commander the account currently has selected, refreshing on each Account change.
 */
using WelbeVel;

public class CurrentCommanderUI : CommanderBase
{
	protected void OnEnable()
	{
		Singleton<Account>.Instance.OnChanged += OnAccountChanged;
		OnAccountChanged();
	}

	protected void OnDisable()
	{
		Singleton<Account>.Instance.OnChanged -= OnAccountChanged;
	}

	protected void OnAccountChanged()
	{
		// Set index first, because CommanderData reads it to choose the record.
		index = Singleton<Account>.Instance.CurrentCommandorIndex;
		if (base.CommanderData.Locked)
		{
			UnLocked(Singleton<Account>.Instance.ContainsCommandor(index), base.CommanderData);
		}
		else
		{
			UnLocked(true, base.CommanderData);
		}
		SetCommanderUI(base.CommanderData);
	}
}
