/*
 * Builds a tree of stages. The implicit conversion wraps a stage in a node with no predicate, and
 * + hangs one node under another. Activate, SetCastingAction, Cancel and Recycle walk the whole
 * tree, a node's own stage first, then its children in the order added.
 */
using System.Collections.Generic;
using UnityEngine;

// A stage in an action's tree. After a stage, the action goes on to the first child whose predicate holds.
public class ActionStageNode
{
    public delegate bool Predicate();

    public ActionStage stage;
    public List<ActionStageNode> children;
    private Predicate predicate;

    public ActionStageNode(Predicate predicate, ActionStage stage)
    {
        this.predicate = predicate;
        this.stage = stage;
        // Each new node for a stage, including one made by ~, becomes that stage's node and
        // replaces the earlier link.
        stage.node = this;
    }

    public static implicit operator ActionStageNode(ActionStage stage)
    {
        return new ActionStageNode(null, stage);
    }

    // Adds b as a child of a.
    public static ActionStageNode operator +(ActionStageNode a, ActionStageNode b)
    {
        if (a.children == null)
        {
            a.children = new List<ActionStageNode>();
        }
        a.children.Add(b);
        // Returning a lets chains like a + b + c add both b and c as children of a.
        return a;
    }

    // A fresh node for a's stage, without children.
    public static ActionStageNode operator ~(ActionStageNode a)
    {
        return new ActionStageNode(a.predicate, a.stage);
    }

    public bool P()
    {
        // A node without a predicate always passes.
        return this.predicate == null || this.predicate();
    }

    public void Activate(Vector3 offset, Vector3 direction)
    {
        this.stage.Activate(offset, direction);
        if (this.children != null)
        {
            foreach (ActionStageNode child in this.children)
            {
                // A node added under two parents is visited once per parent.
                child.Activate(offset, direction);
            }
        }
    }

    public void SetCastingAction(Action action)
    {
        this.stage.SetCastingAction(action);
        if (this.children != null)
        {
            foreach (ActionStageNode child in this.children)
            {
                child.SetCastingAction(action);
            }
        }
    }

    public void Cancel()
    {
        this.stage.Cancel();
        if (this.children != null)
        {
            foreach (ActionStageNode child in this.children)
            {
                child.Cancel();
            }
        }
    }

    public void Recycle()
    {
        this.stage.Recycle();
        if (this.children != null)
        {
            foreach (ActionStageNode child in this.children)
            {
                child.Recycle();
            }
        }
    }
}
