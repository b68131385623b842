/*
 * Extension methods that reduce a sequence of floats to one average: arithmetic, geometric and
 * harmonic mean, median and mode. The methods share no state, and every one returns 0 for an empty
 * sequence instead of throwing. The three means walk the sequence by index with Count and
 * ElementAt, so the source is enumerated again on each step. Median copies the data into a list
 * and sorts it, and Mode reads it through OrderBy.
 */
namespace XEL
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  
  public static class Averages
  {
    public static float Mean(this IEnumerable<float> data)
    {
      float dataMean = 0;

      for (int i = 0; i < data.Count(); i++)
      {
        dataMean += data.ElementAt(i);
      }

      // Dividing only when there are elements keeps an empty input at 0 instead of 0/0 = NaN.
      if (data.Count() > 0)
      {
        dataMean /= data.Count();
      }
      else
        dataMean = 0;

      return dataMean;
    }
    public static float GeometricMean(this IEnumerable<float> data)
    {
      float dataMean = 0;

      // The logarithms are summed, as a product of many values overflows or underflows a float.
      for (int i = 0; i < data.Count(); i++)
      {
        dataMean += (float)Math.Log(data.ElementAt(i));

      }
      if (data.Count() > 0)
      {
        // A zero element gives 0; a negative value makes Log return NaN.
        dataMean = (float)Math.Exp(dataMean / data.Count());
      }
      else
        dataMean = 0;

      return dataMean;
    }
    public static float HarmonicMean(this IEnumerable<float> data)
    {
      float dataMean = 0;

      for (int i = 0; i < data.Count(); i++)
      {

        // A zero element makes the reciprocal sum infinite, so the mean is 0.
        if (data.ElementAt(i) == 0)
          return 0;
        dataMean = dataMean + (1f / data.ElementAt(i));
      }
      // The reciprocal sum can be 0 with no zero element when positive and negative values cancel,
      // e.g. 2 and -2; that case and an empty sequence both return 0.
      if (dataMean != 0)
      {
        dataMean = data.Count() / dataMean;
      }
      else
        dataMean = 0;

      return dataMean;
    }
    public static float Median(this IEnumerable<float> data)
    {
      List<float> orderList = new List<float>(data);
      orderList.Sort();
      
      int count = orderList.Count();
      // An empty sequence gives 0, as in the other averages.
      if (count == 0)
        return 0;
      
      // An odd count takes the single middle element, e.g. 5 items give index Floor(2.5) = 2; an
      // even count averages the two middle ones, e.g. 4 items give indices 1 and 2.
      if (count % 2 == 1)
      {
        return orderList[(int)Math.Floor(count / 2f)];
      }
      
      return (orderList[(count / 2) - 1] + orderList[count / 2]) / 2f;
    }
    
    public static float Mode(this IEnumerable<float> data)
    {
      int counter = 0;
      float lastValue = 0;
      
      int maxValueCount = 0;
      float maxValue = 0;
      
      float currentValue;
      
      // Sorting puts equal values side by side, so a run is counted against the previous value
      // alone; a run must be strictly longer to replace the best, so ties go to the smallest
      // value.
      foreach (float value in data.OrderBy(f => f))
      {
        currentValue = value;
        
        if (currentValue != lastValue)
        {
          lastValue = currentValue;
          counter = 0;
        }
        if (currentValue == lastValue)
        {
          counter++;
          
          if (counter > maxValueCount)
          {
            maxValueCount = counter;
            maxValue = currentValue;
          }
        }
      }
      
      return maxValue;
    }
  }
}
