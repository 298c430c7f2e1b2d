/*
 * Finds the modifications a given modification unlocks by walking rules, effects and modifications
 * held in the keeper singletons. Direct unlocks come from activation rules on the modification's
 * own resource; indirect ones come from activation rules on resources its activation effects add.
 * Both lists are merged and deduplicated. GetClaimedQuests separately reports whether any quest
 * passes its claim checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ModificationsSeekerService {
  /// <summary>
  /// Substring that marks a rule id as an activation rule.
  /// </summary>
  private const string rulePredicate = "activation";

  public static List<Modification> GetTechUnlockedModifications(string modifName) {
    List<Modification> directModifications = GetDirectUnlockedModifications(modifName);

    List<Modification> indirectModifications = GetIndirectUnlockedModifications(modifName);
    directModifications.AddRange(indirectModifications);
    // Direct results come first, and the merge keeps the first occurrence of each.
    directModifications = RemoveDublications(directModifications);

    return directModifications;
  }

  public static bool GetClaimedQuests(string modifName) {
    var allQuests = CharpSingleton<ModificationsKeeper>.Instance.GetByModificationType("Quests");
    for (int i = 0; i < allQuests.Count; i++) {
      var quest = allQuests[i];

      var needClaim = CharpSingleton<InventoryBridge>.Instance.GetCountOf(quest.Id.AddExclamationMark());
      var rulesStatus = CharpSingleton<RulesKeeper>.Instance.CheckAllRules(quest.ActivationRuleId);
      // True at the first quest whose exclamation-marked id count is zero, whose CanUse check on
      // its own effect results passes, and whose activation rules all pass.
      if (needClaim.Equals(0f) && quest.CanUse(quest.GetEffectResults()) && rulesStatus) {
        return true;
      }
    }

    return false;
  }

  private static List<Modification> GetDirectUnlockedModifications(string modifName) {
    string emptyModifName = modifName.RemoveExclamationMark();

    List<Rule> rulesWithThisModif = CharpSingleton<RulesKeeper>.Instance.FindAllFor(rule =>
                  rule.ResourceId.Equals(modifName) && rule.Id.Contains(rulePredicate) && !rule.Id.Contains(emptyModifName));

    List<Modification> discoveredModifications = new List<Modification>();
    for (int n = 0; n < rulesWithThisModif.Count; n++) {
      List<Modification> modifsWithSpecificRule = CharpSingleton<ModificationsKeeper>.Instance.GetByRule(rulesWithThisModif[n].Id);
      discoveredModifications.AddRange(modifsWithSpecificRule);
    }

    return discoveredModifications;
  }

  private static List<Modification> GetIndirectUnlockedModifications(string modifName) {
    List<Rule> rulesWithThisModif = new List<Rule>();
    List<Modification> discoveredModifications = new List<Modification>();

    string noExclamationMarkModifName = modifName.RemoveExclamationMark();
    Modification mod = CharpSingleton<ModificationsKeeper>.Instance.GetById(noExclamationMarkModifName);
    List<Effect> effectsOfModif = CharpSingleton<EffectsKeeper>.Instance.GetAllById(mod.ActivationEffectId);

    for (int i = 0; i < effectsOfModif.Count; i++) {
      Effect effect = effectsOfModif[i];
      string effectTargetId = effect.TargetId;

      string emptyTargetId = effectTargetId.RemoveExclamationMark();
      // The character at index 1; for "!Farm" it is 'F'.
      char firstTargetLetter = effectTargetId.ToCharArray()[1];
      // Only effects that add exactly one of an uppercase, marked target qualify; e.g. Add of 1 to
      // "!Farm" counts, Add of 2 does not.
      if (effectTargetId.Contains("!") && char.IsUpper(firstTargetLetter) && effect.ResultType.Equals("Add") && effect.TargetAmount == 1) {
        var noSpecCharsEmptyTargetId = emptyTargetId.RemoveSpecialChars(); ;
        noSpecCharsEmptyTargetId = noSpecCharsEmptyTargetId.Replace("tab", string.Empty);
        var rulesOfFoundTarget = CharpSingleton<RulesKeeper>
              .Instance.FindAllFor(rule =>
              {
                noSpecCharsEmptyTargetId = noSpecCharsEmptyTargetId.ToLower();
                return rule.ResourceId.Equals(effectTargetId) && rule.Id.Contains(ModificationsSeekerService.rulePredicate);
              });

        rulesWithThisModif.AddRange(rulesOfFoundTarget);
      }
    }

    // Each collected activation rule contributes every modification GetByRule returns for it.
    for (int n = 0; n < rulesWithThisModif.Count; n++) {
      List<Modification> modifsWithSpecificRule = CharpSingleton<ModificationsKeeper>.Instance.GetByRule(rulesWithThisModif[n].Id);
      discoveredModifications.AddRange(modifsWithSpecificRule);
    }

    return discoveredModifications;
  }

  private static List<T> RemoveDublications<T>(List<T> modifications) {
    // Distinct uses the type's default equality and keeps first-seen order.
    List<T> modifiationsListFiltered = modifications.Distinct().ToList();
    return modifiationsListFiltered;
  }
}
