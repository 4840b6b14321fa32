using UnityEngine;

public struct AIScoreEntry {
    public float weight;
    public float value;

    public AIScoreEntry(float value, float weight = 1){
        this.weight = weight;
        this.value = value;
    }
}

public class AIScore {
    /*
        The Dampening value tends the final toward 0
        The weight of the inputs has a corresponding score based on their value and their weight
        The final is a weighted average of input value times weight.
    */
    public static float Score(float dampening, params AIScoreEntry[] entries){
        float total = 0;
        dampening = Mathf.Clamp(dampening, 0, 1);

        for(int i = 0; i < entries.Length; i++){
            total += entries[i].weight;
        }

        // No entries or all-zero weights give 0.
        if (total == 0) return 0;

        for(int i = 0; i < entries.Length; i++){
            entries[i].weight /= total;
        }

        float sum = 0;

        for(int i = 0; i < entries.Length; i++){
            sum += entries[i].weight * Mathf.Clamp(entries[i].value, 0, 1);
        }

        return dampening * sum;
    }
}
