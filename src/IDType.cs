/*
 * Defines six identifier kinds, named for level progress and car choices.
 */
using UnityEngine;

public enum IDType
{
    level_number,
    level_pass,
    first_level_pass,
    select_car_people,
    buy_car_people,
    select_car_number,
}
