/*
 * Wraps one candidate AI action as delegates: a command producer, a score, and predicates that
 * gate the score. Each delegate has two forms, one fed the stored AIStatus and one parameterless,
 * and the parameterless form wins whenever it is set. The copy constructor and the + and ^
 * operators build modified copies, so a base strategy can be reused to derive variants without
 * being changed itself.
 */
using UnityEngine;

public class Strategy
{
    public string name;

    private AIStatus status;

    private Output function;

    private NoStatusOutput noStatusFunction;

    private Score score;

    private NoStatusScore noStatusScore;

    private AIPredicate[] predicates;

    private NoStatusPredicate[] noStatusPredicates;

    /// <summary>
    /// In this form the output, score and predicates all receive the stored status, and the
    /// no-status fields stay null.
    /// </summary>
    public Strategy(string name, AIStatus status, Output function, Score score, params AIPredicate[] predicates)
    {
        this.name = name;
        this.status = status;
        this.function = function;
        this.predicates = predicates;
        this.score = score;
    }

    /// <summary>
    /// Shallow copy: the predicate arrays are shared by reference with the source, which is why
    /// operator + builds a new array rather than writing into the shared one.
    /// </summary>
    public Strategy(Strategy otherStrategy)
    {
        name = otherStrategy.name;
        status = otherStrategy.status;
        function = otherStrategy.function;
        score = otherStrategy.score;
        predicates = otherStrategy.predicates;
        noStatusFunction = otherStrategy.noStatusFunction;
        noStatusScore = otherStrategy.noStatusScore;
        noStatusPredicates = otherStrategy.noStatusPredicates;
    }

    /// <summary>
    /// Sets the status to null, so only the parameterless delegates given here take part.
    /// </summary>
    public Strategy(string name, NoStatusOutput function, NoStatusScore score, params NoStatusPredicate[] predicate)
    {
        this.name = name;
        noStatusFunction = function;
        status = null;
        noStatusScore = score;
        noStatusPredicates = predicate;
    }

    /// <summary>
    /// Appends one predicate to a copy. A strategy holding two no-status predicates yields a copy
    /// holding three, while the source keeps its two.
    /// </summary>
    public static Strategy operator +(Strategy A, NoStatusPredicate pred)
    {
        Strategy B = new Strategy(A);
        // A strategy built in the status form has no no-status array, so an empty one stands in
        // before copying.
        B.noStatusPredicates = B.noStatusPredicates ?? new NoStatusPredicate[0];
        NoStatusPredicate[] array = new NoStatusPredicate[B.noStatusPredicates.Length + 1];
        for (int i = 0; i < B.noStatusPredicates.Length; i++)
        {
            array[i] = B.noStatusPredicates[i];
        }
        array[B.noStatusPredicates.Length] = pred;
        B.noStatusPredicates = array;
        return B;
    }

    /// <summary>
    /// Each ^ overload returns a copy with one delegate replaced, while the name and predicate
    /// arrays stay shared with the source.
    /// </summary>
    public static Strategy operator ^(Strategy A, NoStatusOutput O)
    {
        Strategy strategy = new Strategy(A);
        strategy.noStatusFunction = O;
        return strategy;
    }

    public static Strategy operator ^(Strategy A, NoStatusScore S)
    {
        Strategy strategy = new Strategy(A);
        strategy.noStatusScore = S;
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
        // The no-status output takes precedence. Replacing the Output on a strategy that already
        // has a NoStatusOutput therefore does not change what it returns.
        if (noStatusFunction != null)
        {
            return noStatusFunction();
        }
        return function(status);
    }

    public float GetScore()
    {
        // Every predicate is called, even after one fails. Any failure makes the result -1;
        // otherwise the score delegate decides. Empty arrays hold trivially.
        bool predicatesHold = true;
        if (noStatusPredicates != null)
        {
            for (int i = 0; i < noStatusPredicates.Length; i++)
            {
                if (!noStatusPredicates[i]())
                {
                    predicatesHold = false;
                }
            }
        }
        if (predicates != null)
        {
            for (int j = 0; j < predicates.Length; j++)
            {
                if (!predicates[j](status))
                {
                    predicatesHold = false;
                }
            }
        }
        if (!predicatesHold)
        {
            return -1f;
        }
        // The no-status score is checked first, the same precedence as in GetOutput.
        if (noStatusScore != null)
        {
            return noStatusScore();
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
