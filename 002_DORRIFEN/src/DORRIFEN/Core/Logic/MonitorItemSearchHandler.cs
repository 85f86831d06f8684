/*
 * Searches a monitor menu tree for entries and parameters whose names contain a search string and
 * returns a flat list of matches. Each match is tagged as main menu, sub menu or parameter and
 * carries the position where it was found. A node judged hidden against the monitor root is
 * skipped together with everything below it. The walk is depth first in tree order and nothing is
 * deduplicated, so a node and its parameters can all appear.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using System;

namespace DORRIFEN.Core.Logic
{
  public static class MonitorItemSearchHandler
  {
    /// <summary>
    /// Returns a new list on every call, empty when aMonitorTree is null. Within one main node,
    /// results come in this order: the node itself, its own parameters, then for each sub entry its
    /// name match, its hidden nodes' matches and parameters, and its own parameters.
    /// </summary>
    internal static List<MonitorItemDefinition> ProvideMonitorItemsBySearchString(IEnumerable<MonitorModelNode> aMonitorTree, String aSearchItem, MonitorRoot aMonitorRoot)
    {
      // Counts only visible main nodes because the increment sits inside the visibility check. For
      // visible A, hidden B and visible C, A gets level 0 and C gets level 1.
      int mainMonitorLevel = 0;

      List<MonitorItemDefinition> foundMonitorItemDefinition = new List<MonitorItemDefinition>();

      if (aMonitorTree != null)
      {
        foreach (MonitorModelNode mainMonitorModelNode in aMonitorTree)
        {
          // Restarts at 0 for each main node, and a main node's own parameters are searched before
          // any sub entry, so they carry sub level 0.
          int subMenuLevel = 0;

          if (!ParameterVisibilityHandler.IsHidden(mainMonitorModelNode, aMonitorRoot))
          {
            if (StringCompare.ContainSubstring(mainMonitorModelNode.Name, aSearchItem))
            {
              //add the main menu entries
              foundMonitorItemDefinition.Add(new MonitorItemDefinition()
              {
                MenuEntry = mainMonitorModelNode,
                MainMonitorLevel = mainMonitorLevel,
                DefinitionType = MenuItemDefinitionType.MainMenu
              });
            }

            if (mainMonitorModelNode.Leafs != null)
            {
              //add the main menu params
              foreach (MonitorModelParam currentMonitorModelParam in mainMonitorModelNode.Leafs)
              {
                if (StringCompare.ContainSubstring(currentMonitorModelParam.Name, aSearchItem))
                {
                  foundMonitorItemDefinition.Add(new MonitorItemDefinition()
                  {
                    MenuEntry = mainMonitorModelNode,
                    ConcerningMonitorValue = currentMonitorModelParam.Param,
                    MainMonitorLevel = mainMonitorLevel,
                    SubMenuLevel = subMenuLevel,
                    DefinitionType = MenuItemDefinitionType.Parameter
                  });
                }
              }
            }

            if (mainMonitorModelNode.SubEntries != null)
            {
              //loop all subentries...
              foreach (MonitorModelEntry subMonitorModelEntry in mainMonitorModelNode.SubEntries)
              {
                // A sub entry that is not a MonitorModelNode reaches the visibility check as null.
                // If it passes, only its name is matched, but it still advances subMenuLevel.
                if (!ParameterVisibilityHandler.IsHidden(subMonitorModelEntry as MonitorModelNode, aMonitorRoot))
                {
                  if (StringCompare.ContainSubstring(subMonitorModelEntry.Name, aSearchItem))
                  {
                    foundMonitorItemDefinition.Add(new MonitorItemDefinition()
                    {
                      MenuEntry = subMonitorModelEntry,
                      MainMonitorLevel = mainMonitorLevel,
                      SubMenuLevel = subMenuLevel,
                      DefinitionType = MenuItemDefinitionType.SubMenu
                    });
                  }

                  if ((subMonitorModelEntry is MonitorModelNode) && (subMonitorModelEntry as MonitorModelNode).HiddenNodes != null)
                  {
                    foreach (MonitorModelNode hiddenNode in (subMonitorModelEntry as MonitorModelNode).HiddenNodes)
                    {
                      if (!ParameterVisibilityHandler.IsHidden(hiddenNode, aMonitorRoot))
                      {
                        if (StringCompare.ContainSubstring(hiddenNode.Name, aSearchItem))
                        {
                          // Matches inside hidden nodes, both the node name and its parameters,
                          // record the main node as MenuEntry rather than the hidden node or the
                          // sub entry, and take the current sub level.
                          foundMonitorItemDefinition.Add(new MonitorItemDefinition()
                          {
                            MenuEntry = mainMonitorModelNode,
                            MainMonitorLevel = mainMonitorLevel,
                            SubMenuLevel = subMenuLevel,
                            DefinitionType = MenuItemDefinitionType.SubMenu
                          });
                        }

                        if (hiddenNode != null && hiddenNode.Leafs != null)
                        {
                          foreach (MonitorModelParam currentMonitorModelParam in hiddenNode.Leafs)
                          {
                            if (StringCompare.ContainSubstring(currentMonitorModelParam.Name, aSearchItem))
                            {
                              foundMonitorItemDefinition.Add(new MonitorItemDefinition()
                              {
                                MenuEntry = mainMonitorModelNode,
                                ConcerningMonitorValue = currentMonitorModelParam.Param,
                                MainMonitorLevel = mainMonitorLevel,
                                SubMenuLevel = subMenuLevel,
                                DefinitionType = MenuItemDefinitionType.Parameter
                              });
                            }
                          }
                        }
                      }
                    }
                  }


                  // Parameters found here record the sub entry as MenuEntry, unlike those found
                  // under hidden nodes.
                  if ((subMonitorModelEntry is MonitorModelNode) && (subMonitorModelEntry as MonitorModelNode).Leafs != null)
                  {
                    //search the params...
                    foreach (MonitorModelParam currentMonitorModelParam in (subMonitorModelEntry as MonitorModelNode).Leafs)
                    {
                      if (StringCompare.ContainSubstring(currentMonitorModelParam.Name, aSearchItem))
                      {
                        foundMonitorItemDefinition.Add(new MonitorItemDefinition()
                        {
                          MenuEntry = subMonitorModelEntry,
                          ConcerningMonitorValue = currentMonitorModelParam.Param,
                          MainMonitorLevel = mainMonitorLevel,
                          SubMenuLevel = subMenuLevel,
                          DefinitionType = MenuItemDefinitionType.Parameter
                        });
                      }
                    }
                  }
                  // Only visible sub entries advance the counter. With visible S1, hidden S2 and
                  // visible S3, S1 gets sub level 0 and S3 gets 1, and the next main node starts
                  // again at 0.
                  subMenuLevel++;
                }
              }
            }

            mainMonitorLevel++;
          }
        }
      }

      return foundMonitorItemDefinition;
    }
  }
}
