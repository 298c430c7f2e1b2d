/*
 * Runs a card-flipping minigame on a width by height grid that is paid for with a coin bet. SetBet
 * spends the bet and grants 5 steps. Each Select spends one step to open one cell. Open rolls the
 * cell type from chance values held in the inventory. CheckResultEffect then applies it: extra
 * steps, tokens, locks, or opening a whole row and column. Reset clears the grid and the winnings
 * for a new round.
 */
using UnityEngine;

public class TilesCardsGame
{
    public enum CellType
    {
        Unopen,
        Empty,
        AdditionalSteps,
        BonusToken,
        Lines,
        Lock,
        AdditionalSteps5X,
        /// <summary>
        /// Close is another name for Unopen, not a separate state.
        /// </summary>
        Close = Unopen
    }

    private bool _started;

    private readonly int _width;

    private readonly int _height;

    private readonly CellType[,] _field;

    private readonly float[,] _rewardsField;

    /// <summary>
    /// Steps left. Each Select costs one, and steps cells add more.
    /// </summary>
    private int _steps;

    /// <summary>
    /// Non-zero while a bet is in place. SetBet refuses a second bet until Reset sets it back to 0.
    /// </summary>
    private int _bet;

    /// <summary>
    /// Counts cells opened so far. CanMove compares it with the total number of cells.
    /// </summary>
    private int _openedCardCount;

    public TilesCardsGame(int width, int height)
    {
        _width = width;
        _height = height;
        _field = new CellType[width, height];
        _rewardsField = new float[width, height];
        _openedCardCount = 0;
    }

    public void Reset()
    {
        for (int i = 0; i < _width; i++)
        {
            for (int j = 0; j < _height; j++)
            {
                _field[i, j] = CellType.Unopen;
                _rewardsField[i, j] = 0f;
                _bet = 0;
            }
        }
        TokensWon = 0f;
        LocksWon = 0f;
        _steps = 0;
        _openedCardCount = 0;
    }

    public bool SetBet(int bet)
    {
        if (_bet != 0)
        {
            return false;
        }
        _bet = bet;
        Effect effect = Effect.CreateSpentResource("coin", _bet);
        _started = true;
        // If spending the coins fails, the method returns false and no steps are granted.
        bool flag = CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(effect, true);
        if (flag)
        {
            _bet = bet;
            _steps = 5;
        }
        return flag;
    }

    public void AddSteps(int count)
    {
        _steps += count;
    }

    public void Select(int i, int j)
    {
        // With no steps left, Select does nothing.
        if (_steps > 0)
        {
            _steps--;
            Open(i, j);
        }
    }

    public CellType GetCellType(int i, int j)
    {
        return _field[i, j];
    }

    public float GetCellReward(int i, int j)
    {
        return _rewardsField[i, j];
    }

    private CellType Open(int i, int j)
    {
        // Coordinates outside the grid do nothing and return Unopen.
        if (i < 0 || j < 0 || i >= _width || j >= _height)
        {
            return CellType.Unopen;
        }
        // A cell that is already open is returned as is and not counted again. This is also what
        // ends the recursion from Lines.
        if (_field[i, j] != CellType.Unopen)
        {
            return _field[i, j];
        }
        CellType cellType = CellType.Empty;
        _openedCardCount++;

        // The checks run in order, and the first chance that passes decides the type. If
        // bonus_chance passes but neither steps_chance nor line_chance does, the cell stays Empty.
        // If nothing passes, it becomes a Lock.
        if (RandomTool.NextBool(CharpSingleton<InventoryBridge>.Instance.GetCountOf("bonus_token_chance")))
        {
            cellType = CellType.BonusToken;
        }
        else if (RandomTool.NextBool(CharpSingleton<InventoryBridge>.Instance.GetCountOf("empty_chance")))
        {
            cellType = CellType.Empty;
        }
        else if (RandomTool.NextBool(CharpSingleton<InventoryBridge>.Instance.GetCountOf("bonus_chance")))
        {
            if (RandomTool.NextBool(CharpSingleton<InventoryBridge>.Instance.GetCountOf("steps_chance")))
            {
                cellType = CellType.AdditionalSteps;
            }
            else if (RandomTool.NextBool(CharpSingleton<InventoryBridge>.Instance.GetCountOf("line_chance")))
            {
                cellType = CellType.Lines;
            }
        }
        else if (RandomTool.NextBool(CharpSingleton<InventoryBridge>.Instance.GetCountOf("additional_steps_5x")))
        {
            cellType = CellType.AdditionalSteps5X;
        }
        else
        {
            cellType = CellType.Lock;
        }
        // The type is stored before the effect is applied, so when a Lines cell opens its own row
        // and column, it sees itself as already open.
        _field[i, j] = cellType;
        CheckResultEffect(i, j, cellType);
        return cellType;
    }

    private void CheckResultEffect(int i, int j, CellType result)
    {
        switch (result)
        {
            case CellType.Unopen:
                break;

            case CellType.Empty:
                break;

            case CellType.AdditionalSteps:
                _rewardsField[i, j] = 1f;
                AddSteps(1);
                break;

            case CellType.AdditionalSteps5X:
                _rewardsField[i, j] = 5f;
                AddSteps(5);
                break;

            case CellType.BonusToken:
                // The token reward is the bet times a random value from RandomTool.NextSingle.
                float num = 1f * _bet * RandomTool.NextSingle();
                TokensWon += num;
                _rewardsField[i, j] = num;
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("token", num, null);
                break;

            // Opens every cell in column i and row j without spending steps. Any Lines cell found
            // there opens its own lines in turn.
            case CellType.Lines:
                for (int k = 0; k < _height; k++)
                {
                    Open(i, k);
                }
                for (int l = 0; l < _width; l++)
                {
                    Open(l, j);
                }
                break;

            case CellType.Lock:
                // The lock reward is a fifth of the bet, so a bet of 50 gives 10 locks.
                float num2 = _bet * 0.2f;
                _rewardsField[i, j] = num2;
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("lock", num2, null);
                LocksWon += num2;
                break;
        }
    }

    public float LocksWon { get; private set; }

    public float TokensWon { get; private set; }

    public int StepsLeft
    {
        get
        {
            return _steps;
        }
    }

    public bool CanMove
    {
        get
        {
            // _field.Length is width * height, so movement stops once every cell is open or no
            // steps are left.
            if (_openedCardCount >= _field.Length)
            {
                return false;
            }
            if (_steps == 0)
            {
                return false;
            }
            return true;
        }
    }

    public bool Started
    {
        get
        {
            return _started;
        }
    }
}
