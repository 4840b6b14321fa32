using UnityEngine;

public class Strategy
{
    public string name;

    private AIStatus status;

    private Output function;

    private NoStatusOutput otherFunction;

    private Score score;

    private NoStatusScore otherScore;

    private AIPredicate[] predicates;

    private NoStatusPredicate[] otherPredicates;

    public Strategy(string name, AIStatus status, Output function, Score score, params AIPredicate[] predicates)
    {
        this.name = name;
        this.status = status;
        this.function = function;
        this.predicates = predicates;
        this.score = score;
    }

    public Strategy(Strategy otherStrategy)
    {
        name = otherStrategy.name;
        status = otherStrategy.status;
        function = otherStrategy.function;
        score = otherStrategy.score;
        predicates = otherStrategy.predicates;
        otherFunction = otherStrategy.otherFunction;
        otherScore = otherStrategy.otherScore;
        otherPredicates = otherStrategy.otherPredicates;
    }

    public Strategy(string name, NoStatusOutput function, NoStatusScore score, params NoStatusPredicate[] predicate)
    {
        this.name = name;
        otherFunction = function;
        status = null;
        otherScore = score;
        otherPredicates = predicate;
    }

    public static Strategy operator +(Strategy A, NoStatusPredicate pred)
    {
        Strategy B = new Strategy(A);
        B.otherPredicates = B.otherPredicates ?? new NoStatusPredicate[0];
        NoStatusPredicate[] array = new NoStatusPredicate[B.otherPredicates.Length + 1];
        for (int i = 0; i < B.otherPredicates.Length; i++)
        {
            array[i] = B.otherPredicates[i];
        }
        array[B.otherPredicates.Length] = pred;
        B.otherPredicates = array;
        return B;
    }

    public static Strategy operator ^(Strategy A, NoStatusOutput O)
    {
        Strategy strategy = new Strategy(A);
        strategy.otherFunction = O;
        return strategy;
    }

    public static Strategy operator ^(Strategy A, NoStatusScore S)
    {
        Strategy strategy = new Strategy(A);
        strategy.otherScore = S;
        return strategy;
    }

    public static Strategy operator ^(Strategy A, Output O)
    {
        Strategy strategy = new Strategy(A);
        strategy.function = O;
        return strategy;
    }

    public static Strategy operator ^(Strategy A, Score S)
    {
        Strategy strategy = new Strategy(A);
        strategy.score = S;
        return strategy;
    }

    public Command GetOutput()
    {
        if (otherFunction != null)
        {
            return otherFunction();
        }
        return function(status);
    }

    public float GetScore()
    {
        bool flag = true;
        if (otherPredicates != null)
        {
            for (int i = 0; i < otherPredicates.Length; i++)
            {
                if (!otherPredicates[i]())
                {
                    flag = false;
                }
            }
        }
        if (predicates != null)
        {
            for (int j = 0; j < predicates.Length; j++)
            {
                if (!predicates[j](status))
                {
                    flag = false;
                }
            }
        }
        if (!flag)
        {
            return -1f;
        }
        if (otherScore != null)
        {
            return otherScore();
        }
        return score(status);
    }

    public delegate bool AIPredicate(AIStatus status);

    public delegate Command NoStatusOutput();

    public delegate bool NoStatusPredicate();

    public delegate float NoStatusScore();

    public delegate Command Output(AIStatus status);

    public delegate float Score(AIStatus status);
}
