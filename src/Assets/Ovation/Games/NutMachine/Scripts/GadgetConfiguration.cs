using UnityEngine;
using System;
using System.Collections.Generic;

namespace NutMachine
{
    public static class GadgetConfiguration
    {
        public enum GadgetType 
    	{ 
            NONE,
            FREE,
            LL,
            LH,
            HH,
            HL,
            COUNT,
            
        };
        public enum MachineConfiguration { TRYAGAIN = 1 };
        
        //In: toolCount: # of desired tools, fixedToolCount: # of tools to be fixed, lastSlotFixed: flag that guarantees that the last slot will have a fixed tool
        //Out: A List of GadgetTypes (NONE or FREE) that reperesents the pattern arrangement of fixed or free slots
        public static List<GadgetType> RandomPatternArray(int toolCount, int fixedToolCount, bool lastSlotFixed = false) 
        {
            if (fixedToolCount > toolCount || (lastSlotFixed && fixedToolCount < 1)) {
                return null;
            }
            List<GadgetType> toReturn = new List<GadgetType>();
            
            if (lastSlotFixed) {
                if (toolCount > 1) {
                    toReturn = RandomPatternArray(toolCount - 1, fixedToolCount - 1);
                }
                toReturn.Add(GadgetType.FREE);                
            } 
            else {
                //Generate a blank list
                for (int i = 0; i < toolCount; i++) {
                    toReturn.Add(GadgetType.NONE);
                }
            
                int oldSpotSave = -1;
                for (int i = fixedToolCount; i > 0; i--) {
                    int randomSpot = UnityEngine.Random.Range(oldSpotSave + 1, toolCount - (i - 1));
                    toReturn[randomSpot] = GadgetType.FREE;
                    oldSpotSave = randomSpot;
                }
            }
            return toReturn;
        }
        
        //In: patternArray, a generated pattern of FREE and NONE gadgets
        //Out: a list of GadgetTypes corresponding to patternArray such that: NONE spots are represented as NONE, and FREE spots are represented as the fixed gadget with the proper HH LL LH HL motif concordance
        public static List<GadgetType> RandomPreFixedSlotConfigurationForPatternArray(List<GadgetType> patternArray) 
        {
            //Somewhat brute force algorithm that works
            List<GadgetType> toReturn = new List<GadgetType>();
            
            GadgetType leftTile = GadgetType.NONE;
            foreach (GadgetType type in patternArray){
                if (type == GadgetType.NONE) {
                    //PlaceNONE
                    leftTile = GadgetType.NONE;
                }
                else {
                    if (leftTile == GadgetType.NONE || leftTile == GadgetType.HH || leftTile == GadgetType.LH) {
                        leftTile = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LL, (int) GadgetType.HL + 1);
                    } else if (leftTile == GadgetType.LL || leftTile == GadgetType.HL) {
                        leftTile = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LL, (int) GadgetType.LH + 1);
                    }
                }
                toReturn.Add(leftTile);
            }
            
            return toReturn;
        }
        
        
        //In: patternArray, a generated pattern of FREE and NONE gadgets and lastSlotType, the gadgetType of the last tile
        //Out: a list of GadgetTypes corresponding to patternArray such that: NONE spots are represented as NONE, and FREE spots are represented as the fixed gadget with the proper HH LL LH HL motif concordance
        public static List<GadgetType> RandomPreFixedSlotConfigurationForPatternArray(List<GadgetType> patternArray, GadgetType lastSlotType = GadgetType.COUNT) 
        {
            List<GadgetType> toReturn = new List<GadgetType>();
            toReturn.Add(lastSlotType);
            GadgetType rightTile = lastSlotType;
            int count = patternArray.Count;
            
            GadgetType type = GadgetType.NONE;
            for (int i = count - 2; i >= 0; i--) {
                type = patternArray[i];
                if (type == GadgetType.NONE) {
                    //PlaceNONE
                    rightTile = GadgetType.NONE;
                }
                else {
                   if (rightTile == GadgetType.NONE || rightTile == GadgetType.LL || rightTile == GadgetType.LH) {
                        rightTile = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LL, (int) GadgetType.HL + 1);
                    } else if (rightTile == GadgetType.HH || rightTile == GadgetType.HL) {
                        rightTile = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LH, (int) GadgetType.HH + 1);
                    } 
                }
                toReturn.Add(rightTile);
            }
            
            toReturn.Reverse();

            return toReturn;
        }
        
        /*
         * Determines if the provided configuration of gadgets has a logical solution
         */
        public static bool IsValidSolution(List<GadgetType> solution)
        {
			GadgetType curr = GadgetType.NONE;

			foreach (var type in solution) {
				if (curr == GadgetType.NONE) {
					curr = type;
				}
				else if (curr == GadgetType.LH || curr == GadgetType.HH) {
					curr = type;
				}
				else if (curr == GadgetType.LL || curr == GadgetType.HL) {
					if (type == GadgetType.LL || type == GadgetType.LH) {
						curr = type;
					}
					else {
						return false;
					}
				}
			}
			return true;
		}
        
        //returns the solution to a pre fixed configuration
        public static List<GadgetType> FindSolutionForPreFixedConfiguration(List<GadgetType> preFixedConfiguration){
            List<GadgetType> toReturn = new List<GadgetType>();
            //Copy the list from resources to our returning list
            foreach (GadgetType type in preFixedConfiguration) {
                toReturn.Add(type);
            }
            
            GadgetType previousType = GadgetType.NONE;
            GadgetType nextType = GadgetType.NONE;
            GadgetType replacement = GadgetType.COUNT;
            
            //Traverse through the state
            for (int i = 0; i < preFixedConfiguration.Count; i++) {
                //Gets previous and next elements
                if (i == 0) {
                    previousType = GadgetType.NONE;
                } else {
                    previousType = toReturn[i-1];
                }
                if (i == preFixedConfiguration.Count - 1) {
                    nextType = GadgetType.NONE;
                } else {
                    nextType = preFixedConfiguration[i+1];
                }
                
                if (preFixedConfiguration[i] == GadgetType.NONE) {
                    if (previousType == GadgetType.NONE || nextType == GadgetType.LH || nextType == GadgetType.HH) {
                        if (nextType == GadgetType.NONE || nextType == GadgetType.LL || nextType == GadgetType.LH) {
                            replacement = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LL, (int) GadgetType.HL + 1);
                        } else if (nextType == GadgetType.HL || nextType == GadgetType.HH) {
                            replacement = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LH, (int) GadgetType.HH + 1);
                        }
                    } else if (previousType == GadgetType.LL || previousType == GadgetType.HL) {
                        if (nextType == GadgetType.NONE || nextType == GadgetType.LL || nextType == GadgetType.LH) {
                            replacement = (GadgetType) UnityEngine.Random.Range((int) GadgetType.LL, (int) GadgetType.LH + 1);
                        } else if (nextType == GadgetType.HL || nextType == GadgetType.HH) {
                            replacement = GadgetType.LH;
                        }
                    }
                } else {
                    replacement = preFixedConfiguration[i];
                }
                
                toReturn[i] = replacement;
            } 
            
            return toReturn;
        }
        
        /*
         * Given a toolset and a configuration, this method gets the index in the toolset of the i th gadget that fits 
         * the ith empty slot.
         */
        public static int GetIndexInToolset(List<GadgetType> toolsetConfiguration, int emptySlotPosition, List<GadgetType> machineConfiguration) {
        	int index = -1;

			int numberOfEmpties = 0;
			for (int i = 0; i < machineConfiguration.Count; i++) {
				if (machineConfiguration[i] == GadgetType.NONE) {
					numberOfEmpties++;
				}
			}
			if (numberOfEmpties <= 0) {
				return index;
			}
			index = 0;
			foreach (GadgetType type in toolsetConfiguration) {
				if (type != GadgetType.NONE) {
					if (DoesGadgetFitEmptySlot(type, emptySlotPosition, machineConfiguration)) {
						return index;
					}
				}
				index++;
			}
			return -1;
		}

		/*
         * Determines whether or not the GIVEN gadget type can fit in the given configuration array 
         */
        private static bool DoesGadgetFitEmptySlot(GadgetType gadgetType, int slot, List<GadgetType> configuration)
        {
        	int numberOfEmptySlots = 0;
			int actualSpot = -1;
			for (int i = 0; i < configuration.Count; i++) {
				if (configuration[i] == GadgetType.NONE) {
					if (numberOfEmptySlots < slot) {
						actualSpot = i;
					}
					numberOfEmptySlots++;
				}
			}
			if ((numberOfEmptySlots < slot) || actualSpot == -1) {
				return false;
			}
			bool leftOk = false;
			bool rightOk = false;
			if (gadgetType == GadgetType.LH) {
				leftOk = true;
				rightOk = true;
			}
			else if (gadgetType == GadgetType.HL) {
				//check left
				if (actualSpot == 0) {
					leftOk = true;
				}
				else if (configuration[actualSpot - 1] == GadgetType.NONE || configuration[actualSpot - 1] == GadgetType.LH || 
					configuration[actualSpot - 1] == GadgetType.HH) {
					leftOk = true;
				}
				else {
					leftOk = false;
				}

				//check right
				if (actualSpot == configuration.Count - 1) {
					rightOk = true;
				}
				else if (configuration[actualSpot + 1] == GadgetType.NONE || configuration[actualSpot + 1] == GadgetType.LH || 
					configuration[actualSpot + 1] == GadgetType.LL) {
					rightOk = true;
				}
				else {
					rightOk = false;
				}
			}
			else if (gadgetType == GadgetType.HH) {
				//check left
				if (actualSpot == 0) {
					leftOk = true;
				}
				else if (configuration[actualSpot - 1] == GadgetType.NONE || configuration[actualSpot - 1] == GadgetType.LH || 
					configuration[actualSpot - 1] == GadgetType.HH) {
					leftOk = true;
				}
				else {
					leftOk = false;
				}

				//check right
				rightOk = true;
			}
			else if (gadgetType == GadgetType.LL) {
				//check left
				leftOk = true;

				//check right
				if (actualSpot == configuration.Count - 1) {
					rightOk = true;
				}
				else if (configuration[actualSpot + 1] == GadgetType.NONE || configuration[actualSpot + 1] == GadgetType.LH || 
					configuration[actualSpot + 1] == GadgetType.LL) {
					rightOk = true;
				}
				else {
					rightOk = false;
				}
			}
			return (leftOk && rightOk);
		}

        /*
         * Given an ordered toolset, this method determines whether its
         * logical solution that does no include holes when implemented 
         * into the given configuration.
         */
        private static bool DoesOrderedToolsetFitConfiguration(List<GadgetType> toolset, List<GadgetType> configuration)
        {
			int numberOfEmptySlots = 0;
			int index = -1;
			int counter = 0;
			foreach (GadgetType type in configuration) {
				if (type == GadgetType.NONE) {
					numberOfEmptySlots++;
					if (index == -1) {
						index = counter;
					}
				}
				counter++;
			}
			if (numberOfEmptySlots > toolset.Count) {
				return false;
			}
			else if (numberOfEmptySlots == 0) {
				return true;
			}
				//we must be able to fit toolConfiguration[0] into one of the empty slots
			else if (DoesGadgetFitEmptySlot(toolset[0], 1, configuration)) {
				List<GadgetType> tempSolutionArray = new List<GadgetType>(configuration);
				tempSolutionArray[index] = toolset[0];
				List<GadgetType> remainingToolset = new List<GadgetType>(toolset);
				remainingToolset.RemoveAt(0);
				return DoesOrderedToolsetFitConfiguration(remainingToolset, tempSolutionArray);
			}
			return false;
		}

		/*
         * Determines whether or not the 2 given toolsets contain the same elements, regardless of their order
         */
		private static bool CompareToolsets(List<GadgetType> toolset1, List<GadgetType> toolset2)
		{

			if (toolset1.Count != toolset2.Count) {
				return false;
			}
			if (toolset1.Count == 0) {
				return true;
			}
			GadgetType searchFor = toolset1[toolset1.Count - 1];
			for (int i = 0; i < toolset2.Count; i++) {
				if (toolset2[i] == searchFor) {
					List<GadgetType> copyToolset1 = new List<GadgetType>(toolset1);
					copyToolset1.RemoveAt(toolset1.Count - 1);
					List<GadgetType> copyToolset2 = new List<GadgetType>(toolset2);
					copyToolset2.RemoveAt(i);
					return CompareToolsets(copyToolset1, copyToolset2);
				}
			}
			return false;
		}

		/*
         * Determines whether or not a toolset is in the given array of toolsets
         */
		private static bool IsToolsetInArray(List<GadgetType> toolset, List<List<GadgetType>> arrayOfToolsets)
		{
			foreach (List<GadgetType> t in arrayOfToolsets) {
				if (CompareToolsets(toolset, t)) {
					return true;
				}
			}
			return false;
		}

		/*
         * Given a list of toolsets, returns the ones that are distinct (get rid of duplicates)
         */
		private static List<List<GadgetType>> GetDistinctToolsetsFromArray(List<List<GadgetType>> arrayOfToolsets)
		{
			if (arrayOfToolsets == null) {
				return null;
			}
			List<List<GadgetType>> toReturn = new List<List<GadgetType>>();

			foreach (List<GadgetType> t in arrayOfToolsets) {
				if (!IsToolsetInArray(t, toReturn)) {
					toReturn.Add(t);
				}
			}
			return toReturn;
		}

		/*
         * Gets all the possible tool sets of a size for a given configuration
         */
	    public static List<List<GadgetType>> GetAllToolSetsOfSize(int size, List<GadgetType> configuration) 
        {
			int emptySlotIndex = -1;
			int numberOfEmpties = 0;
			for (int i = 0; i < configuration.Count; i++) {
				if (configuration[i] == GadgetType.NONE) {
					if (emptySlotIndex == -1) {
						emptySlotIndex = i;
					}
					numberOfEmpties++;
				}
			}
			if (numberOfEmpties > size) {
				return null;
			}
			List<GadgetType> types = new List<GadgetType> { GadgetType.HH, GadgetType.HL, GadgetType.LL, GadgetType.LH };
			
			//this means no preffered gadget was placed
			if (numberOfEmpties == 0) {
				List<GadgetType> sequence = new List<GadgetType>();
				for (int i = 0; i < size; i++) {
					foreach (GadgetType t in types) {
						sequence.Add(t);
					}
				}
				
				List<List<GadgetType>> answer = GetAllPermutationsOfSize(size, sequence);
				return GetDistinctToolsetsFromArray(answer);
			}
			//get the empty slots we can put our tools into
			List<GadgetType> emptySlots = new List<GadgetType>();

			foreach (GadgetType t in types) {
				if (DoesGadgetFitEmptySlot(t, 1, configuration)) {

					emptySlots.Add(t);
				}
			}

			Dictionary<GadgetType, List<List<GadgetType>>> effectiveresults = new Dictionary<GadgetType, List<List<GadgetType>>>();
			foreach (GadgetType t in emptySlots) {
				List<GadgetType> temp = new List<GadgetType>(configuration);
				temp[emptySlotIndex] = t;

				List<List<GadgetType>> cumulatedResult = GetAllToolSetsOfSize(size - 1, temp);

				////////////////////////////////BACKTRACKING CODE/////////////////////////////////////////////////////////

				int limit = cumulatedResult.Count;
				for (int i = 0; i < limit; i++) {
					int counter = 0;
					List<GadgetType> toolset = cumulatedResult[i];
					foreach (GadgetType type in toolset) {
						foreach (GadgetType s in emptySlots) {
							if (type == s) {
								counter++;
							}
						}
					}
					if (counter < numberOfEmpties - 1) {
						//discard
						cumulatedResult.RemoveAt(i);
						i--;
						limit--;
					}
					else {
						toolset.Add(t);
					}
				}
				////////////////////////////END BACKTRACKING CODE/////////////////////////////////////////
				effectiveresults[t] = cumulatedResult;

			}
			if (emptySlots.Count == 0) {
				return null;
			}
			return GetArrayOfValidToolSets(effectiveresults);

		}

		//given a dictionary of types and their arrays of tool sets, make sure that every tool set is represented (hence make them valid)
		public static List<List<GadgetType>> GetArrayOfValidToolSets(Dictionary<GadgetType, List<List<GadgetType>>> dictionaryOfArrayOfPossibleToolSets)
		{
			List<List<GadgetType>> toReturn = new List<List<GadgetType>>();
			Dictionary<GadgetType, List<List<GadgetType>>>.KeyCollection keys = dictionaryOfArrayOfPossibleToolSets.Keys;
			foreach (GadgetType t in keys) {
				foreach (List<GadgetType> toolset in dictionaryOfArrayOfPossibleToolSets[t]) {
					bool isValidToolset = true;
					foreach (GadgetType key in keys) {
						bool containsGadget = false;
						foreach (GadgetType gadget in toolset) {
							if (gadget == key) {
								containsGadget = true;
							}
						}
						if (containsGadget && !IsToolsetInArray(toolset, dictionaryOfArrayOfPossibleToolSets[key])) {
							isValidToolset = false;
						}
					}
					if (isValidToolset) {
						toReturn.Add(toolset);
					}
				}
			}
			return GetDistinctToolsetsFromArray(toReturn);
		}

		/*
         * Gets all the permutations of size k from an array of distinct objects
         * 
         * There links may be more elegant solutions to this problem, but this one works quite well.
         * http://stackoverflow.com/questions/756055/listing-all-permutations-of-a-string-integer
         * 
         */
		private static List<List<GadgetType>> GetAllPermutationsOfSize(int size, List<GadgetType> distinctObjects)
		{
			List<List<GadgetType>> allLists = new List<List<GadgetType>>();
			if (distinctObjects == null) {
				if (size == 0) {
					allLists.Add(new List<GadgetType>());
					return allLists;
				}
				return null;
			}
			if (distinctObjects.Count < size) {
				return null;
			}
			if (size <= 0) {
				allLists.Add(new List<GadgetType>());
				return allLists;
			}
			else if (size == 1) {
				foreach (GadgetType i in distinctObjects) {
					allLists.Add(new List<GadgetType> { i });
				}
				return allLists;
			}

			for (int i = 0; i < distinctObjects.Count; i++) {
				GadgetType t = distinctObjects[i];
				var storeAllBut1 = new List<GadgetType>(distinctObjects);
				storeAllBut1.RemoveAt(i);
				List<List<GadgetType>> temp = GetAllPermutationsOfSize(size - 1, storeAllBut1);

				foreach (var each in temp) {
					var toAdd = new List<GadgetType>(each);
					toAdd.Add(t);
					allLists.Add(toAdd);
				}
			}
			return allLists;
		}

		//I DEFINE DIFFICULTY # OF ACORNS THAT MUST GO TO UNDESIRED PLACE / TOTAL # OF ACORNS
		//returns a number from 0 to 1 where 0 is easy and 1 is really hard
		private static float GetDifficultyLevel(List<GadgetType> toolSet, List<GadgetType> configuration)
		{
			int numberOfSlotsToFill = 0;
			foreach (var type in configuration) {
				if (type == GadgetType.NONE) {
					numberOfSlotsToFill++;
				}
			}
			if (numberOfSlotsToFill == 0) {
				return 0;
			}
			if (toolSet.Count < numberOfSlotsToFill) {
				return 1;
			}
			List<List<GadgetType>> bruteforce = GetAllPermutationsOfSize(numberOfSlotsToFill, toolSet);
			if (bruteforce.Count == 0) {
				return 1;
			}
			int numberOfSuccessfulPermutations = 0;
			foreach (var eachOrdering in bruteforce) {
				if (DoesOrderedToolsetFitConfiguration(eachOrdering, configuration)) {
					numberOfSuccessfulPermutations++;
				}
			}
			return 1 - ((float) numberOfSuccessfulPermutations) / bruteforce.Count;
		}

		//from a list of toolsets, get their corresponding difficulties
		public static List<float> GetDifficultyArray(List<List<GadgetType>> toolSets, List<GadgetType> configuration)
		{
			if (toolSets == null || toolSets.Count == 0) {
				return null;
			}
			List<float> difficultyLevels = new List<float>();

			foreach (var info in toolSets) {
				difficultyLevels.Add(GetDifficultyLevel(info, configuration));
			}
			return difficultyLevels;
		}

		//Returns the first toolset that has approximately the specified difficulty
		public static List<GadgetType> PickToolSetOfApproximateDifficulty(float difficulty, List<List<GadgetType>> toolSets, List<float> difficulties)
		{
			if (toolSets == null || difficulties == null) {
				return null;
			}
			float delta = 0.07f;
			for (int i = 0; i < toolSets.Count; i++) {
				float x = difficulties[i];
				float max = difficulty + delta;
				float min = difficulty - delta;
				if (x <= max && x >= min) {
					return toolSets[i];
				}
			}
			return null;
		}

		public static List<GadgetType> GetToolSet(int size, float difficulty, List<GadgetType> configuration) {
			if (size <= 0) {
				return null;
			}
			List<List<GadgetType>> toolSets = GetAllToolSetsOfSize(size, configuration);
			List<float> toolSetDifficulties = GetDifficultyArray(toolSets, configuration);
			return PickToolSetOfApproximateDifficulty(difficulty, toolSets, toolSetDifficulties);
		}
    }
}
